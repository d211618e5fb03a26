/*
 * Builds and animates the rain overlay for a lost round. StartRain adds seven looping rain strips,
 * three shade clouds and twelve rain clouds whose looping tweens sway them in place. LoseGame
 * records the character sprite, turns on the Update path that scrolls the strips, drifts the
 * clouds and adds rain drops around the character, and after five seconds calls FinishLose to end
 * the game. Every frame Update also feeds the character's screen offset to the rain material, and
 * DestroyRain kills the tweens and removes the sprites.
 */
using UnityEngine;
using Holoville.HOTween;

public class RainController : InsaneMonoBehaviour
{
    public static RainController instance;
    public GameObject cascaoReference;
    public Material rainMaterial;

    GUISprite[] clouds;
    GUISprite[] shadeClouds;

    GUIAnimatedSprite[] rainAnimation;
    GUIAnimatedSprite[] rainDrops;

    Vector2 rainDropMinPos;
    Vector2 rainDropMaxPos;

    /// <summary>
    /// Tweened to 1 over five seconds by LoseGame; the tween's completion ends the game.
    /// </summary>
    [HideInInspector]public float counter;
    bool gameLost;
    bool moveClouds;

    /// <summary>
    /// Sign of each sway tween's first leg; flipped between clouds so neighbours move in opposite
    /// directions.
    /// </summary>
    float cloudsDirection = 1;

    public Vector2 maskOffset;

    GUIAnimatedSprite cascaoSprite;

    float lastCascaoPosition;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void StartRain()
    {
        rainAnimation = new GUIAnimatedSprite[7];
        // Each strip starts 70% of the previous width further along from -200, so neighbours
        // overlap by 30%.
        float lastX = -200;
        for(int i = 0; i < rainAnimation.Length; i++)
        {
            rainAnimation[i] = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.GAME_CHUVA, "chuva", new GUIValues(0 , lastX));
            rainAnimation[i].scale = Vector2.one * GUIHelpers.instance.innerScale / 0.66f;
            rainAnimation[i].drawLayer = 1;
            rainAnimation[i].Play("chuva");
            lastX -= rainAnimation[i].width*0.7f;
        }

        Color[] cloudsColor = new Color[]{new Color(101/255f, 169/255f, 167/255f),new Color(66/255f, 110/255f, 109/255f),new Color(180/255f, 220/255f, 219/255f)};

        shadeClouds = new GUISprite[3];
        for(int i = 0; i < shadeClouds.Length; i++)
        {
            shadeClouds[i] = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_NUVENS, "nuvem_shade");
            shadeClouds[i].scale = GUIHelpers.instance.innerScale / 0.66f;

            shadeClouds[i].x = -shadeClouds[i].width*Random.Range(0.2f,0.3f);
            shadeClouds[i].y = -shadeClouds[i].height*0.4f + shadeClouds[i].height*Random.Range(0.1f,0.25f)*i;
            // Shade clouds use layers 5 to 7, above the rain strips on layer 1 and below the rain
            // clouds.
            shadeClouds[i].drawLayer = i+ 5;
            shadeClouds[i].tint = cloudsColor[i];

            Sequence seq = new Sequence();
            // loops -1 repeats forever; the id lets KillRainTweens stop all these sequences at
            // once.
            seq.loops = -1;
            seq.id = "RainClouds";
            TweenParms parms = new TweenParms( );
            parms.Prop("x", shadeClouds[i].width * 0.15f * cloudsDirection, true);
            parms.Ease(EaseType.EaseInOutCubic);
            seq.Append(HOTween.To(shadeClouds[i], 1.2f, parms));
            parms.NewProp("x", shadeClouds[i].width * 0.15f * cloudsDirection * -1, true);
            seq.Append(HOTween.To(shadeClouds[i], 1.2f, parms));
            seq.Play();
           
            cloudsDirection *= -1;
        }

        clouds = new GUISprite[12];
        // Two passes, o = 0 and o = 6, each filling six clouds; the second pass offsets y by a
        // further -10% of a cloud width.
        for(int o = 0; o <= clouds.Length/2; o+= (clouds.Length/2))
        {
            cloudsDirection = -1;

            for(int i = 0; i < clouds.Length/2; i++)
            {
                clouds[i+o] = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_NUVENS, "nuvem_chuva");
                // Layers run 13 to 18 in the first pass and 19 to 24 in the second, above every
                // shade cloud.
                clouds[i+o].drawLayer = shadeClouds.Length + i + o + 10;
                clouds[i+o].scale = GUIHelpers.instance.innerScale / 0.66f;

                clouds[i+o].y = -clouds[i+o].height*0.05f + (clouds[i+o].height*0.2f * (i%3) - clouds[i+o].width *0.1f * (o/6));
                // Integer i/3 makes the spacing step grow after the third cloud; e.g. i = 4 gives
                // -0.7w - 0.13w × 4 × 2 = -1.74w, plus 100 scaled units.
                clouds[i+o].x = -clouds[i+o].width*0.7f - clouds[i+o].width*0.13f*i*(Mathf.RoundToInt(i/3)+1) + 100 * GUIHelpers.defaultScale;

                clouds[i+o].tint = cloudsColor[i%3];

                Sequence seq = new Sequence();
                seq.loops = -1;
                seq.id = "RainClouds2";
                TweenParms parms = new TweenParms( );
                parms.Prop("x", clouds[i+o].width * 0.06f * cloudsDirection, true);
                // Vertical sway scales with i%3 and opposes x, so clouds with i%3 == 0 move only
                // sideways.
                parms.Prop("y", clouds[i+o].height * 0.07f * (i%3)*cloudsDirection*-1, true);
                parms.Ease(EaseType.EaseInOutCubic);
                seq.Append(HOTween.To(clouds[i+o], 1.2f, parms));
                parms.NewProp("x", clouds[i+o].width * 0.06f * cloudsDirection * -1, true);
                parms.Prop("y", clouds[i+o].height * 0.07f * (i%3)*cloudsDirection, true);
                seq.Append(HOTween.To(clouds[i+o], 1.2f, parms));
                seq.Play();
                // Flipping after even indices gives directions -1, 1, 1, -1, -1, 1 across the six
                // clouds.
                if(i%2 == 0) cloudsDirection *= -1;            
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if(gameLost)
        {
            for(int i = 0; i < rainAnimation.Length; i++)
            {
                // Strips scroll right at 80 units per second; one passing the screen's right edge
                // jumps behind its predecessor, the first jumping behind the last.
                rainAnimation[i].x += 80 * myDeltaTime;
                if(rainAnimation[i].x > Screen.width)
                {
                    if(i > 0)
                    {
                        rainAnimation[i].x = rainAnimation[i-1].x - rainAnimation[i-1].width*0.7f;
                    }
                    else
                    {
                        rainAnimation[i].x = rainAnimation[rainAnimation.Length-1].x - rainAnimation[rainAnimation.Length-1].width*0.7f;
                    }
                }
                // Rain drops are added once the first strip reaches x > 0; AddRainDrops returns at
                // once after its first call.
                if(rainAnimation[0].x > 0*GUIHelpers.defaultScale)
                {
                    AddRainDrops();
                }
            }

            // xPercent grows 0.125 per second, so the drift from 0 to 1 takes eight seconds; only
            // the first cloud's value is checked.
            if(moveClouds && clouds[0].xPercent < 1)
            {
                for(int o = 0; o < clouds.Length; o++)
                {
                    clouds[o].xPercent += 0.125f * myDeltaTime;
                }
            }
        }
        if( cascaoReference != null && rainMaterial != null)
        {   
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(cascaoReference.transform.position);
            // Offset from the screen centre to the character, divided by defaultScale and shifted
            // by maskOffset before going to the material.
            Vector2 difScreenPosition = new Vector2(Screen.width * 0.5f - screenPosition.x, Screen.height * 0.5f - screenPosition.y);

            rainMaterial.SetFloat("_value5", GUIHelpers.defaultScale);
            rainMaterial.SetFloat("_value1",  difScreenPosition.x/ GUIHelpers.defaultScale + maskOffset.x ); 
            rainMaterial.SetFloat("_value2", difScreenPosition.y/ GUIHelpers.defaultScale  + maskOffset.y);
        }

        // Drops are moved only when the character's yTotal changes, and also on each animation
        // loop.
        if(rainDrops != null && cascaoSprite != null && lastCascaoPosition != cascaoSprite.yTotal)
        {
            for(int i = 0; i < rainDrops.Length; i ++)
            {
                UpdateRainDropPosition(rainDrops[i]);
            }
            lastCascaoPosition = cascaoSprite.yTotal;
        }
    }

    public void LoseGame(GUIAnimatedSprite pCascaoSprite)
    {
        cascaoSprite = pCascaoSprite;
        moveClouds = true;
        Debug.Log("-- LOSE GAME");
        // Stops any tween on this controller before starting the five-second counter tween.
        HOTween.Kill(this);
        gameLost = true;
        HOTween.To(this, 5f, new TweenParms( ).Prop("counter", 1 ).OnComplete( FinishLose ));
    }

    public void FinishLose()
    {
        HOTween.Kill(this);
        GameController.instance.EndGame();
    }

    /// <summary>
    /// Needs cascaoSprite, which LoseGame sets before the Update path that calls this is enabled.
    /// </summary>
    public void AddRainDrops()
    {
        if(rainDrops != null)
            return;

        rainDrops = new GUIAnimatedSprite[2];

        for(int i = 0; i < rainDrops.Length; i ++)
        {
            rainDrops[i] = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.GAME_NUVENS, "gotas", new GUIValues(0, 0));
            rainDrops[i].scale = Vector2.one * GUIHelpers.instance.innerScale / 0.66f;
            UpdateRainDropPosition(rainDrops[i]);
            rainDrops[i].OnAnimationLoop = UpdateRainDropPosition;
            rainDrops[i].Play("gotas");
        }
    }

    void UpdateRainDropPosition(GUIAnimatedSprite drop)
    {
        // Each drop lands at a random point from 15% of the character's width left of its screen
        // position to 75% right, with y between 5% and 15% of its height subtracted from its
        // screen y.
        rainDropMinPos = new Vector2( 
            cascaoSprite.screenPosition.x - cascaoSprite.width * 0.15f,
            cascaoSprite.screenPosition.y - cascaoSprite.height * 0.05f
        );

        rainDropMaxPos = new Vector2( 
            cascaoSprite.screenPosition.x + cascaoSprite.width * 0.75f,
            cascaoSprite.screenPosition.y - cascaoSprite.height * 0.15f
        );

        drop.x = rainDropMinPos.x + (rainDropMaxPos.x - rainDropMinPos.x)*Random.value;
        drop.y = rainDropMinPos.y + (rainDropMaxPos.y - rainDropMinPos.y)*Random.value;
    }

    public void KillRainTweens()
    {
        HOTween.Kill("RainClouds");
        HOTween.Kill("RainClouds2");
    }

    public void DestroyRain()
    {
        KillRainTweens();
        // Null clouds means StartRain never ran, so only the tweens are killed.
        if(clouds == null)
            return;
        gameLost = false;

        for(int i = 0; i < clouds.Length; i++)
        {
            GUIManager.instance.RemoveSprite(clouds[i]);
        }
        
        for(int i = 0; i < shadeClouds.Length; i++)
        {
            GUIManager.instance.RemoveSprite(shadeClouds[i]);
        }

        for(int i = 0; i < rainAnimation.Length; i++)
        {
            GUIManager.instance.RemoveAnimatedSprite(rainAnimation[i]);
        }

        if(rainDrops != null)
        {
            for(int i = 0; i < rainDrops.Length; i ++)
            {
                GUIManager.instance.RemoveAnimatedSprite(rainDrops[i]);
            }
        }
    }
}
