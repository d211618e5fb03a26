/*
 * Drives the main menu's visuals and sounds. CreateScreen shows a looping character animation and
 * plays a kick sound each time the loop restarts, over a birdsong loop. StartPlayAnimation must
 * follow CreateScreen because it uses the background, diffX and both sounds. It swaps in a
 * one-shot animation and stops the sounds, then after one second switches to a rain background
 * with a ball, thunder, drifting clouds and three white flashes. When the one-shot animation
 * completes, the menu scene is asked to go to the map. RemoveScreen frees the sprites.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;
using Facebook;
using Facebook.MiniJSON;
using Parse;
using System;
using System.Collections.Generic;

public class MainMenuAnimation 
{
	private GUIAnimatedSprite cascao;
	private GUIAnimatedSprite ball;
	private GUIAnimatedSprite rainDrops;
	private GUIAnimatedSprite thunder;
	
	private GUISprite assinaturaFennotro;
	private GUISprite background;
	private GUISprite cloud1;
	private GUISprite cloud2;
	private GUISprite msp;
	private GUISprite whiteOverlay;
	
	private float diffX;
	
	private MenuScene mainScene;
	
	private SoundObject birdsLoop;
	private SoundObject ballKick;
	
	private SoundObject animationSound;

	public MainMenuAnimation()
	{
	}

	public void CreateScreen(MenuScene scene)
	{
		// Initialised before StartPlayAnimation, which schedules the ball through MainThread.Call.
		MainThread.Initialize();
		mainScene = scene;
		background = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUSCREEN, "background_main_menu", new GUIValues(0,0,0,0), new GUIValues(1,0,1,0));
		cascao = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.MAINMENUCASCAO, "casca", new GUIValues(0,Screen.width,0,0));
		cascao.scale = Vector3.one * GUIHelpers.instance.innerScale;
		cascao.frameRate = 24f;
		cascao.Play("menu_embaixa", -1);
		
		// Each kick plays through PlayKickSound, which creates a new sound every time.
		cascao.OnAnimationLoop = PlayKickSound;
		
		// Gives the same offset whichever of the two widths is larger. With a frame 1200 wide on a
		// 1024 screen, diffX is 176 and x is 88.
		diffX = Mathf.Abs(cascao.frameWidth - Screen.width);
		
		cascao.x = diffX / 2f;
		
		assinaturaFennotro = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUSCREEN, "assinatura_fennotro");
		assinaturaFennotro.drawLayer = 99;
		
		assinaturaFennotro.xPercent = 1;
		assinaturaFennotro.yPercent = 1;
		assinaturaFennotro.width *= GUIHelpers.defaultScale;
		assinaturaFennotro.height *= GUIHelpers.defaultScale;
		// 10 pixels de margin
		assinaturaFennotro.x = -(assinaturaFennotro.widthTotal + 10f * GUIHelpers.defaultScale);
		
		assinaturaFennotro.y = -(assinaturaFennotro.heightTotal + 10f * GUIHelpers.defaultScale);
		
		msp = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUSCREEN, "msp");
		msp.drawLayer = 100;
		
		msp.yPercent = 0.5f;
		msp.width *= GUIHelpers.defaultScale;
		msp.height *= GUIHelpers.defaultScale;
		// 10 pixels de margin
		msp.x = 10f * GUIHelpers.defaultScale;
		// Centres the sprite vertically: yPercent 0.5 with an offset of minus half its height.
		msp.y = -msp.heightTotal * 0.5f;
		
		birdsLoop = SoundManager.instance.CreateSound(EnumSounds.MENUBIRDS_LOOP_02, false);
		ballKick = SoundManager.instance.CreateSound(EnumSounds.KICKBALL, true);
		
		birdsLoop.Play(0, EaseType.Linear, 0);
		ballKick.Play(0, EaseType.Linear, 0);
	}

	public void ReplayBirdsLoop()
	{
		birdsLoop.Play(0, EaseType.Linear, 0);
	}

	private void PlayKickSound(GUIAnimatedSprite sender)
	{
		float pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		// Replaces the ballKick reference with a new sound at a random pitch between 0.9 and 1.1.
		// StartPlayAnimation stops and destroys only the latest one.
		ballKick = SoundManager.instance.CreateSound(EnumSounds.KICKBALL, true);
		ballKick.pitch = pitch;
		ballKick.Play(0, EaseType.Linear, 0);
	}
	
	public IEnumerator StartPlayAnimation()
	{
		// Swaps the looping sprite for a new one, so the kick callback set in CreateScreen no
		// longer fires.
		GUIManager.instance.RemoveAnimatedSprite(cascao);
		
		cascao = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.MAINMENUCASCAO, "menu", new GUIValues(0, Screen.width, 0, 0));
		cascao.scale = Vector3.one * GUIHelpers.instance.innerScale;
		cascao.frameRate = 24f;
		cascao.Play("anima", 0);
		cascao.x = diffX / 2f;
		
		// The scene moves to the map when this animation completes, not when the coroutine ends.
		cascao.OnAnimationComplete = GoToMap;
		
		rainDrops = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.MAINMENUSCREEN, "menu", new GUIValues(0,0,0,0));
		rainDrops.drawLayer = 3;
		rainDrops.scale = Vector3.one * GUIHelpers.instance.innerScale;
		rainDrops.frameRate = 24f;
		rainDrops.Play("gotas_2", 0);
		
		PersistentSoundPlayer.instance.PlayMenuSound();
		
		ballKick.Stop(0f, EaseType.Linear);
		SoundManager.instance.DestroySound(ballKick);
		birdsLoop.Stop(1f, EaseType.Linear);
		
		// Everything below runs one second after the one-shot animation starts.
		yield return new WaitForSeconds(1f);
		
		background.SetUV(GUIManager.instance.sheets[(int)GUISheetsEnum.MAINMENUSCREEN].GetTextureRect("background_main_menu_chuva").uvRect);
		
		ball = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.MAINMENUSCREEN, "bola", new GUIValues(0,0,0,0));
		ball.drawLayer = 3;
		ball.scale = Vector3.one * GUIHelpers.instance.innerScale;
		ball.frameRate = 24f;
		// The ball starts playing 0.15 s after it is added.
		MainThread.Call(()=>
		{
			ball.Play("menu", 0);
		}, 0.15f);
		
		thunder = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.MAINMENUSCREEN, "trovoes", new GUIValues(0,0,0,0));
		thunder.drawLayer = 3;
		thunder.scale = new Vector2(2f * GUIHelpers.instance.outerScale, 1.5f * GUIHelpers.instance.outerScale);
		thunder.frameRate = 24f;
		thunder.Play("menor", 0);
		
		cloud1 = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUSCREEN, "menu_nuvem_1_0001", new GUIValues(0,Screen.width,0,0));
		cloud1.drawLayer = 2;
		cloud1.scale = GUIHelpers.instance.innerScale;
		// Widens each cloud to 104% of the screen. With a width of 1000 it becomes 1040 and starts
		// at x = -20.8.
		cloud1.width = Screen.width * 1.04f;
		cloud1.x = -cloud1.width * 0.02f;
		
		cloud2 = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUSCREEN, "menu_nuvem_2_0001",  new GUIValues(0,Screen.width,0,0));
		cloud2.drawLayer = 1;
		cloud2.scale = GUIHelpers.instance.innerScale;
		cloud2.width = Screen.width * 1.04f;
		cloud2.x = -cloud2.width*0.04f;
		
		// cloud1 slides from -2% to -4% of its width and cloud2 the other way. Each Renew callback
		// then moves it back once, and no tween follows that.
		HOTween.To(cloud1, 1.0f, new TweenParms().Prop("x", -cloud1.width * 0.04f).OnComplete(RenewCloud1Tween));
		HOTween.To(cloud2, 1.0f, new TweenParms().Prop("x", -cloud1.width * 0.02f).OnComplete(RenewCloud2Tween));
		
		whiteOverlay = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUSCREEN, "menuclarao", new GUIValues(0, 0, 0 , 0), new GUIValues(1, 0, 1, 0), 4);
		whiteOverlay.ShrinkUV(5);
		
		// Fades the flash from 1 to 0 over 0.3 s, three times. Each loop step resets alpha to 1,
		// and the final completion sets it to 0.
		HOTween.To(whiteOverlay, 0.3f, 
			new TweenParms().Prop("alpha", 0, false).OnStepComplete(RemakeWhiteOverlay).Loops(3).OnComplete(DestroyOverlay));
	}
	
	private void RenewCloud1Tween()
	{
		HOTween.To(cloud1, 1.0f, new TweenParms().Prop("x", -cloud1.width*0.02f));
	}
	
	private void RenewCloud2Tween()
	{
		HOTween.To(cloud2, 1.0f, new TweenParms().Prop("x", -cloud2.width*0.04f));
	}
	
	private void RemakeWhiteOverlay()
	{
		whiteOverlay.alpha = 1;
	}
	
	private void DestroyOverlay()
	{
		whiteOverlay.alpha = 0;
	}
	
	private void GoToMap(GUIAnimatedSprite sender)
	{
		mainScene.GoToMap();
	}
	
	public void RemoveScreen()
	{
		// Only birdsLoop is destroyed here; StartPlayAnimation has already destroyed the last kick
		// sound.
		SoundManager.instance.DestroySound(birdsLoop);
		
		GUIManager.instance.RemoveAnimatedSprite(cascao);
		GUIManager.instance.RemoveAnimatedSprite(ball);
		GUIManager.instance.RemoveAnimatedSprite(rainDrops);
		GUIManager.instance.RemoveAnimatedSprite(thunder);
		
		GUIManager.instance.RemoveSprite(assinaturaFennotro);
		GUIManager.instance.RemoveSprite(background);
		GUIManager.instance.RemoveSprite(cloud1);
		GUIManager.instance.RemoveSprite(cloud2);
		GUIManager.instance.RemoveSprite(msp);
		GUIManager.instance.RemoveSprite(whiteOverlay);
		
		cascao = null;
		ball = null;
		rainDrops = null;
		thunder = null;
		
		assinaturaFennotro = null;
		background = null;
		cloud1 = null;
		cloud2 = null;
		msp = null;
		whiteOverlay = null;
	}
}
