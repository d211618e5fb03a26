/*
 * Counts the coins collected in a run and shows the count as a floating icon and number above this
 * object's screen position. AddCoin raises the count, updates the mission display, completes the
 * COLLECT_COINS objective once the target from InitObjective is reached, and plays a fade-in. The
 * fade-in's completion starts a delayed fade-out, whose own completion removes the sprites. Update
 * keeps the icon, the number and the clock animation placed over the object, recomputing the
 * screen point only after the transform has moved. Awake registers this component as the shared
 * instance.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CoinsController : InsaneMonoBehaviour
{
    public static CoinsController instance;
    public float powerUpModifier {get; private set;}

    private int coinsNumber;

    public int numberOfCoins {  get {  return coinsNumber;  } }
    public bool magnetEnabled {get; private set;}

    private GUISprite coinSprite;
    private GUITextObject coinText;

	private Vector3 actualPosition;
	private Vector3 screenPos;


    /// <summary>
    /// −1 means no coin objective has been set, and in that case AddCoin never completes one.
    /// </summary>
    private int objectiveCoinsNumber = -1;
    private GUIAnimatedSprite oitoSegundos;

    public override void Awake(){
        base.Awake();
        instance = this;
    }

    void Start()
    {
        actualPosition = transform.position;
    }

    public void InitObjective(int number)
    {
        objectiveCoinsNumber = number;
    }

    public void AddClockAnimation()
    {
        screenPos = Camera.main.WorldToScreenPoint(transform.position);
        // Camera screen points count up from the bottom, while these GUI positions count down from
        // the top, so y is flipped.
        screenPos.y = Screen.height - screenPos.y;

        // The sprite is created once and reused; each call resets its alpha and replays it, and
        // the completion handler hides it again.
        if(oitoSegundos == null)
        {
            oitoSegundos = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.GAME_MOEDA, "oito", new GUIValues(0, screenPos.x, 0, screenPos.y));
            oitoSegundos.frameRate = 12f;
            oitoSegundos.scale = Vector2.one * GUIHelpers.defaultScale;                       
        }

        oitoSegundos.OnAnimationComplete += HideOitoSegundos;

        oitoSegundos.alpha = 1;

        oitoSegundos.Play("segundos");

    }

    void HideOitoSegundos(GUIAnimatedSprite sender)
    {
        oitoSegundos.alpha =   0;
    }
    
    

    public override void Update()
    {
        base.Update();

        if(actualPosition != transform.position)
        {
            screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos.y = Screen.height - screenPos.y;
            actualPosition = transform.position;
        }

        if(coinSprite != null)
        {
            // Centres the icon horizontally and places it 3.2 icon heights above the point; the
            // number sits to its right, 0.8 of the icon width across.
            coinSprite.x = screenPos.x - coinSprite.width/2;
            coinSprite.y = screenPos.y - coinSprite.height *3.2f;

            coinText.x = coinSprite.x + coinSprite.width*.8f;
            coinText.y = coinSprite.y + coinSprite.height * .15f;
        }
        if(oitoSegundos != null)
        {
            oitoSegundos.x = screenPos.x - 50 * GUIHelpers.defaultScale;
            oitoSegundos.y = screenPos.y - 250 * GUIHelpers.defaultScale;
        }
    }
    
    public void AddCoin(int amount){
        coinsNumber += amount;
        PlayCoinAnimation();
        ObjectivesController.instance.inGameGUI.UpdateCoinsMission(coinsNumber);
        if(coinsNumber >= objectiveCoinsNumber && objectiveCoinsNumber != -1)
        {
            ObjectivesController.instance.ObjectiveCompleted(ObjectiveEnum.COLLECT_COINS);

        }
    }

    private void PlayCoinAnimation()
    {
        if(coinSprite == null)
        {
            // Built on the first coin, or after RemoveCoinSprite, at alpha 0 so that the tween
            // below can fade it in.
            coinSprite = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1,"moeda_interface", new GUIValues());
            coinSprite.scale = GUIHelpers.instance.innerScale;
            
            screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos.y = Screen.height - screenPos.y;
            
            coinSprite.x = screenPos.x - coinSprite.width/2;
            coinSprite.y = screenPos.y - coinSprite.height *3.2f;
            
            coinText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_GAME,coinsNumber.ToString(), new GUIValues(0,coinSprite.x + coinSprite.width*.8f  , 0,coinSprite.y + coinSprite.height * .15f),GUIHelpers.instance.innerScale*.8f);
            coinText.tint = new Color(1,228/255f,0,1);

            coinSprite.alpha = 0;
            coinText.alpha = 0;
        }
        else
        {
            coinText.text = coinsNumber.ToString();
        }

        // Killing the running tweens lets a new coin restart the fade-in even while a fade-out is
        // under way.
        HOTween.Kill(coinSprite);
        HOTween.Kill(coinText);

        TweenParms parms = new TweenParms();
        parms.Prop("alpha", 1);
        parms.Ease(EaseType.EaseOutExpo);
        
        HOTween.To(coinSprite,0.5f, parms);
        HOTween.To(coinText,0.5f, parms.OnComplete(OnCompleteCoinFadeIn));
    }

    void OnCompleteCoinFadeIn()
    {
        TweenParms parms = new TweenParms();
        parms.Prop("alpha", 0);
        parms.Ease(EaseType.EaseOutExpo);
        // Keeps the full display on screen for one second before fading out.
        parms.Delay(1f);
        
        HOTween.To(coinSprite,0.5f, parms);
        HOTween.To(coinText,0.5f, parms.OnComplete(RemoveCoinSprite));
    }

    public void RemoveCoinSprite()
    {
        if(coinSprite != null)
        {
            GUIManager.instance.RemoveSprite(coinSprite);
            GUIManager.instance.RemoveText(coinText);

            // Set to null so that the next coin builds fresh sprites.
            coinSprite = null;
            coinText = null;
        }
    }
    
    public void EnableMagnet(float modifier)
    {
        magnetEnabled = true;
        // Stores the magnet state and its modifier for readers of magnetEnabled and
        // powerUpModifier.
        powerUpModifier = modifier;
    }
}
