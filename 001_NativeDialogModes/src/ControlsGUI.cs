/*
 * Shows a dash button at the bottom-right and a jump button at the bottom-left of the screen, each
 * sliding in horizontally from 400 scaled pixels beyond its side. Each sprite is created once and
 * then reused, so later Create calls kill its running tweens and restore full alpha. A button's
 * slide and fade tweens share one id, so one kill stops both.
 */
using UnityEngine;
using Holoville.HOTween;

public class ControlsGUI
{
    GUISprite jumpSprite;
    GUISprite dashSprite;

    public ControlsGUI()
    {
    }


    public void CreateGUI()
    {
        // Both buttons slide in after 0.5 s, and the fade tweens below start at once, so they fade
        // to invisible over 8 s while sliding.
        CreateDash(0.5f);
        CreateJump(0.5f);

        RemoveDash(8);
        RemoveJump(8);
      }

    public void CreateDash( float pDelay)
    {
        
        if(dashSprite ==null)
        {
            // The scale sits halfway between 1 and the screen scale: with defaultScale 0.5 it is
            // 0.75.
            float scale =  0.5f+GUIHelpers.defaultScale*0.5f;
            dashSprite = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "dash_btn", new GUIValues(0, Screen.width, 0, 0));
            dashSprite.scale = scale;   
            dashSprite.x = Screen.width - dashSprite.widthTotal;
            dashSprite.y = Screen.height - dashSprite.heightTotal ;
        }else
        {
            HOTween.Kill("DashButton");
            dashSprite.alpha = 1;
        }
      
        
        TweenParms parameters = new TweenParms();
        parameters = new TweenParms();
        parameters.Prop("x", dashSprite.x+400*GUIHelpers.defaultScale);
        parameters.Ease(EaseType.EaseOutExpo);
        parameters.Delay(pDelay);
        parameters.Id("DashButton");

        // From moves x from the offset value back to the current x, so the sprite ends at its
        // placed position.
        HOTween.From(dashSprite, 1, parameters);
    }

    public void RemoveDash(float pDuration)
    {
        TweenParms parameters = new TweenParms();
        parameters.Prop("alpha", 0f);
        parameters.Ease(EaseType.EaseInOutQuad);
        parameters.Id("DashButton");

        HOTween.To(dashSprite, pDuration, parameters);
    }


    public void CreateJump(float pDelay)
    {
       
        if(jumpSprite==null)
        {
            float scale =  0.5f+GUIHelpers.defaultScale*0.5f;
            jumpSprite = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "jump_btn", new GUIValues(0, Screen.width, 0, 0));
            jumpSprite.scale = scale;
            jumpSprite.x = 0;
            jumpSprite.y = Screen.height - jumpSprite.heightTotal ;
        }else
        {
            HOTween.Kill("JumpButton");
            jumpSprite.alpha =1;
        }
        
        TweenParms parameters = new TweenParms();
        // x is 0 here, so the jump button enters from beyond the left edge.
        parameters.Prop("x", jumpSprite.x-400*GUIHelpers.defaultScale);
        parameters.Ease(EaseType.EaseOutExpo);
        parameters.Delay(pDelay);
        parameters.Id("JumpButton");

        HOTween.From(jumpSprite, 1, parameters);
      
    }

    public void RemoveJump(float pDuration)
    {
        TweenParms parameters = new TweenParms();
        parameters.Prop("alpha", 0f);
        parameters.Ease(EaseType.EaseInOutQuad);
        parameters.Id("JumpButton");

        HOTween.To(jumpSprite, pDuration, parameters);
    }

}//End Class
