/*
 * Declares private fields for a daily rewards popup's sprites, texts and buttons, while
 * CreateScreen and RemoveScreen have empty bodies and so create and remove nothing.
 */
using UnityEngine;
using Holoville.HOTween;

public class DailyRewardsScreen  {
    
    private GUISprite overlay;
    private GUISprite background;
    private GUITextObject boxTitle;
    private GUITextObject coinsNumber;
    private GUIButton btnAddCoins;
    private GUIButton btnClose;
    private GUISprite title;
    private GUISprite coinSprite;
    private GUISprite x;
    private GUITextObject todayCoinValue;

    public DailyRewardsScreen() {}

    public void CreateScreen(){

    }

    public void RemoveScreen(){
        
    }
}
