/*
 * Drives the on-screen sprite of the running character by mapping each gameplay event (run, jump,
 * dash, hit, win, skate, zipline and so on) to a named animation and the sound that goes with it.
 * Animation frames are split over two sprite sheets, so every Play* call first passes the
 * animation name to ChangeCascaoAtlas, which may replace the sprite before PlayAnimation starts
 * it. One-shot animations chain through completion callbacks: some freeze on their last frame,
 * some return to running, and some lead into the lose or win sequence. Init must run before any
 * other call, and Dispose releases the projection, sounds and event subscriptions.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class CascaoAnimation {
	
	private CascaoController cascao;
	private GUIObjectProjection projection;
	public GUIAnimatedSprite sprite;
	
	private CascaoAnjinhoAnimation anjinhoAnimation;
	
	/// <summary>
	/// Names of animations drawn from the GAME_CASCAO sheet; cascaoAtlas2 holds those from
	/// GAME_CASCAO2, and ChangeCascaoAtlas picks the sheet by searching both lists.
	/// </summary>
	private List<string> cascaoAtlas1;
	private List<string> cascaoAtlas2;
	
	/// <summary>
	/// Sheet the current sprite was projected from; it is compared in ChangeCascaoAtlas so the
	/// sprite is re-projected only when the sheet actually changes.
	/// </summary>
	private GUISheetsEnum actualSheet;
	
	private CascaoSounds cascaoSounds;
	
	/// <summary>
	/// Unhooks the pause handler and the landing-sound callback from whichever sprite is current,
	/// then removes the projection and sounds; every field is null afterwards, so no other method
	/// may be called.
	/// </summary>
	public void Dispose()
	{
		GameController.instance.OnPauseChanged -= HandleOnPauseChanged;
		sprite.OnAnimationComplete -= PlayLandingSound;
		cascao = null;
		projection.RemoveProjection();
		projection = null;
		sprite = null;
		anjinhoAnimation = null;
		cascaoAtlas1.Clear();
		cascaoAtlas1 = null;
		cascaoAtlas2.Clear();
		cascaoAtlas2 = null;
		
		cascaoSounds.RemoveSounds();
		cascaoSounds = null;
	}
	public void Init(CascaoController cascao, GUIObjectProjection projection) {
		this.cascao = cascao;
		this.projection = projection;
		
		GameController.instance.OnPauseChanged += HandleOnPauseChanged;
		
		// The first sprite always starts on GAME_CASCAO with the running animation, which is why
		// actualSheet is set to match on the next line.
		sprite = projection.ProjectAnimatedSprite(GUISheetsEnum.GAME_CASCAO, "casca", "correndo", 24);
		actualSheet = GUISheetsEnum.GAME_CASCAO;
		cascaoAtlas1 = new List<string>(new string[]{
													"bateu",
													"cambalhota",
													"chutando",
													"correndo",
													"dash_para_baixo",
													"derrapando",
													"guardachuva_abrindo",
													"voltabateu",
													"guardachuva_fechando",
													"guardachuva_no_ar",
													"mola",
													"perdeu",
													"pulando_caindo",
													"pulando_subindo",
													"tropecando"
													});
		
		cascaoAtlas2 = new List<string>(new string[]{
													"headstart_comeco",
													"headstart_loop",
													"skate_andando",
													"skate_caindo_chao",
													"skate_comeco",
													"skate_pulo",
													"skate_saindo",
													"tirolesa",
													"equilibrando",
													"win"
													});
		// The angel animation keeps its own reference to this sprite; ChangeCascaoAtlas updates
		// that reference each time the sprite is replaced.
		anjinhoAnimation = new CascaoAnjinhoAnimation(cascao, sprite);
		
		cascaoSounds = new CascaoSounds();
	}
	
	void HandleOnPauseChanged (bool pause)
	{
		// Sets a static flag, so the pause affects every animated sprite and not only this one.
		GUIAnimatedSprite.pauseAll = pause;
	}
	
	/// <summary>
	/// Looks the name up in cascaoAtlas1 first, then in cascaoAtlas2. A name found in neither list
	/// returns early, leaving the sheet and the sprite unchanged, and the animation is then played
	/// on whatever sheet is current.
	/// </summary>
	private void ChangeCascaoAtlas(string nextAnimation) {
		GUISheetsEnum nextAtlas;
		if(cascaoAtlas1.IndexOf(nextAnimation) != -1) {
			nextAtlas = GUISheetsEnum.GAME_CASCAO;
		}
		else if(cascaoAtlas2.IndexOf(nextAnimation) != -1) {
			nextAtlas = GUISheetsEnum.GAME_CASCAO2;
		}
		else {
			return;
		}
		
		if(actualSheet != nextAtlas) {
			actualSheet = nextAtlas;
			// The old projection is removed before a new sprite is projected on the other sheet,
			// so a new sprite object replaces the old one and callbacks set on the old sprite do
			// not carry over.
			projection.RemoveProjection();
			sprite = projection.ProjectAnimatedSprite(actualSheet, "casca", nextAnimation, 24);
			// The new sprite is held paused; the PlayAnimation call that follows starts it, but
			// while the game is paused PlayAnimation does nothing, so the sprite stays paused.
			Pause();
			
			anjinhoAnimation.cascaoSprite = sprite;
		}
	}
	
	public void UpdateScreenPosition() {
		projection.UpdateScreenPosition();
	}
	
	public void RotateCascao(float angle) {
		sprite.rotation = angle;
	}
	
	public bool IsPlaying(string name) {
		return (sprite.GetCurrentAnimation() == name);
	}
	
	/// <summary>
	/// Callers run this before ChangeCascaoAtlas, so it clears the callbacks of the sprite that was
	/// playing. A stale completion handler then cannot fire into the next animation.
	/// </summary>
	void ResetSpriteCallbacks() {
		sprite.OnAnimationComplete = null;
		sprite.OnAnimationLoop = null;
	}
	
	//Cascao animations
	public void PlayRunning() {
		
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("correndo");
		PlayAnimation("correndo");
		
		cascaoSounds.StopAll();
	}
	
	/// <summary>
	/// Does nothing at all while the game is paused: the frame rate, the callbacks and the
	/// animation all stay as they were. Callers pass a loop count of -1 for continuous animations
	/// and 0 for one-shots that end in a completion callback.
	/// </summary>
	void PlayAnimation(string pAnimationName, int pLoopCout = -1, int pFirstFrame = 0, InsaneCallbacks.AnimationCallback pCompleteCallback = null, InsaneCallbacks.AnimationCallback pLoopCallback = null) {
		if(!GameController.instance.gamePaused) {
			// The frame rate is reset on every play: 36 fps for the lose animation and 24 fps
			// otherwise. This overrides any value set earlier by ScaleFramerate.
			sprite.frameRate = (pAnimationName == "perdeu") ? 36.0f : 24.0f;
			sprite.OnAnimationComplete = pCompleteCallback;
			sprite.OnAnimationLoop = pLoopCallback;
			sprite.Play(pAnimationName, pLoopCout, pFirstFrame);
		}
	}
	
	void ShowSprite(string pAnimationName, int pFrame = 0) {
		sprite.Show(pAnimationName, pFrame);
	}
	
	/// <summary>
	/// Like most one-shot moves, the animation plays once and HoldAnimationLastFrame then freezes
	/// it on its final frame until the next Play* call.
	/// </summary>
	public void PlayJump() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("pulando_subindo");
		PlayAnimation("pulando_subindo", 0, 0, HoldAnimationLastFrame);
		
		cascaoSounds.PlayJump();
	}
	
	public void PlaySpring() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("mola");
		PlayAnimation("mola", 0, 0, HoldAnimationLastFrame);
	}
	
	public void PlayFall(bool fromFloat) {
		ResetSpriteCallbacks();
		
		if(fromFloat) {
			ChangeCascaoAtlas("guardachuva_fechando");
			PlayAnimation("guardachuva_fechando", 0, 0, HoldAnimationLastFrame);
		}
		else {
			ChangeCascaoAtlas("pulando_caindo");
			PlayAnimation("pulando_caindo", 0, 0, HoldAnimationLastFrame);
		}
	}
	
	public void PlayFloat() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("guardachuva_abrindo");
		PlayAnimation("guardachuva_abrindo", 0, 0, HoldAnimationLastFrame);
		
		cascaoSounds.PlayFloat();
	}
	
	public void ShowFloat() {
		ChangeCascaoAtlas("guardachuva_no_ar");
		
		ShowSprite("guardachuva_no_ar");
	}
	
	public void PlayJumpToDash() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("dash_para_baixo");
		
		ShowSprite("dash_pra_baixo");
	}
	
	/// <summary>
	/// Both variants loop (-1). The caller's optional callback becomes the completion handler, and
	/// the sound differs: a roll sound from a jump, a dash sound from the ground.
	/// </summary>
	public void PlayDash(bool fromJump, InsaneCallbacks.AnimationCallback pCompleteCallback = null) {
		ResetSpriteCallbacks();
		
		if(fromJump) {
			ChangeCascaoAtlas("cambalhota");
			PlayAnimation("cambalhota", -1, 0, pCompleteCallback);
			cascaoSounds.PlayRoll();
		}
		else {
			ChangeCascaoAtlas("derrapando");
			PlayAnimation("derrapando", -1, 0, pCompleteCallback);
			cascaoSounds.PlayDash();
		}
	}
	
	/// <summary>
	/// A non-fatal hit plays the stumble and returns to running when it completes. A fatal hit
	/// plays the crash and then goes either to the continue screen or to the lose sequence through
	/// HitCompleteToLose.
	/// </summary>
	public void PlayHit(bool loseGame) {
		ResetSpriteCallbacks();
		
		if(loseGame) {
			ChangeCascaoAtlas("bateu");
			PlayAnimation("bateu", 0, 0, HitCompleteToLose);
		}
		else {
			ChangeCascaoAtlas("tropecando");
			PlayAnimation("tropecando", 0, 0, ResetToRunning);
		}
	}
	
	private System.Action endGameCallback;
	/// <summary>
	/// The callback is stored so that it runs only after two chained animations, win and then
	/// runwin, have both completed.
	/// </summary>
	public void PlayWin(System.Action pEndGameCallback) {
		this.endGameCallback = pEndGameCallback;
		
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("win");
		PlayAnimation("win", 0, 0, PlayWinRun);
		
		SoundObject win = SoundManager.instance.CreateSound(EnumSounds.SMUDGE_WIN, true);
		win.Play();
		
		birdsLoop = SoundManager.instance.CreateSound(EnumSounds.GAMEBIRDS_LOOP);
		birdsLoop.Play(5, EaseType.EaseInExpo);
		birdsLoop.volume = 0;
		
		GameMusicController.instance.StopGameMusic(1, true);
	}
	
	void PlayWinRun(GUIAnimatedSprite sender)
	{
		ChangeCascaoAtlas("runwin");
		PlayAnimation("runwin", 0, 0, CallEndGameCallback);
	}
	void CallEndGameCallback(GUIAnimatedSprite sender)
	{
		// The callback is cleared after it runs, so a second completion cannot end the game twice.
		if(endGameCallback != null)
		{
			endGameCallback();
			endGameCallback = null;
		}
	}
	
	public void PlayHeadstartAnimation() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("headstart_comeco");
		// Plays the start animation once, then PlayHeadstartLoop switches to the looping variant.
		// Both names are in cascaoAtlas2, so the loop needs no sheet check.
		PlayAnimation("headstart_comeco", 0, 0, PlayHeadstartLoop);
	}
	
	void PlayHeadstartLoop(GUIAnimatedSprite sender) {
		ResetSpriteCallbacks();
		
		PlayAnimation("headstart_loop", -1);
	}
	
	public void PlaySkateStart() {
		ResetSpriteCallbacks();
		
		// An active float is stopped before the skate starts, so the two states never overlap.
		if(cascao.isFloating) {
			cascao.StopFloat();
		}
		
		ChangeCascaoAtlas("skate_comeco");
		PlayAnimation("skate_comeco", 0, 0, PlaySkateLoop);
		
		cascaoSounds.PlaySkateStart();
	}
	
	public void PlaySkateLoop(GUIAnimatedSprite sender) {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("skate_andando");
		// Each loop of the skating animation restarts the main skate sound through
		// UpdateSkateLoop.
		PlayAnimation("skate_andando", -1, 0, null, UpdateSkateLoop);
		
		cascaoSounds.PlaySkateMain();
	}
	
	public void PlaySkateFall() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("skate_caindo_chao");
		PlayAnimation("skate_caindo_chao", 0);
		// The callbacks are assigned after PlayAnimation, so both the last-frame hold and the
		// landing sound run on completion. PlayLandingSound removes itself, so it plays once.
		sprite.OnAnimationComplete = HoldAnimationLastFrame;
		sprite.OnAnimationComplete += PlayLandingSound;
	}
	
	public void PlaySkateExit() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("skate_saindo");
		
		PlayAnimation("skate_saindo", 0, 0, ResetToRunning);
	}
	
	public void PlaySkateJump() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("skate_pulo");
		PlayAnimation("skate_pulo", 0, 0, HoldAnimationLastFrame);
		
		cascaoSounds.PlaySkateJump();
	}
	
	public void PlayRopeAnimation() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("equilibrando");
		PlayAnimation("equilibrando", -1);
	}
	
	public void PlayZipline() {
		ResetSpriteCallbacks();
		
		ChangeCascaoAtlas("tirolesa");
		PlayAnimation("tirolesa", -1);
	}
	
	void PlayLandingSound(GUIAnimatedSprite sender) {
		sprite.OnAnimationComplete -= PlayLandingSound;
		
		cascaoSounds.PlaySkateLand();
	}
	
	public void HoldLastUmbrellaFrame() {
		ChangeCascaoAtlas("perdeu");
		ShowSprite("perdeu", 46);
	}
	
	public void StartAnjinho() {
		anjinhoAnimation.StartAnimation();
	}
	
	public void Pause() {
		sprite.Pause();
	}
	
	public void Resume() {
		sprite.Resume();
	}
	
	/// <summary>
	/// Scales from the 24 fps base; for example, 0.5 gives 12 fps. The next PlayAnimation resets
	/// the rate.
	/// </summary>
	public void ScaleFramerate(float percentage) {
		sprite.frameRate = 24 * percentage;
	}
	
	/// <summary>
	/// Plays the fall-back animation, and its completion moves on to the lose animation in
	/// VoltaBateuToLose. Music is stopped here with the second argument false, while PlayWin passes
	/// true.
	/// </summary>
	public void HitToLose() {
		ChangeCascaoAtlas("voltabateu");
		PlayAnimation("voltabateu", 0, 0, VoltaBateuToLose);
		
		GesturesManager.instance.CreateAnimationSkipButton();
		
		RainController.instance.LoseGame(sprite);
		GameMusicController.instance.StopGameMusic(1, false);
	}
	
	/// <summary>
	/// The sender parameter defaults to null, so this can be called directly as well as used as a
	/// completion callback. The lose animation ends frozen on its last frame.
	/// </summary>
	public void VoltaBateuToLose(GUIAnimatedSprite sender = null) {
		ChangeCascaoAtlas("perdeu");
		PlayAnimation("perdeu", 0, 0, HoldAnimationLastFrame);
		SoundObject tonkaCair = SoundManager.instance.CreateSound(EnumSounds.SMUDGE_DEFEAT, false);
		tonkaCair.Play();
		
		GesturesManager.instance.CreateAnimationSkipButton();
		
		RainController.instance.LoseGame(sprite);
		MainThread.Call(PlayFloatSound, 0.25f);
	}
	
	void PlayFloatSound()
	{
		cascaoSounds.PlayFloat();
	}
	
	void ResetToRunning(GUIAnimatedSprite sender) {
		ChangeCascaoAtlas("correndo");
		PlayAnimation("correndo", -1, 0, null);
	}
	
	/// <summary>
	/// Clears the completion handler so the hold runs once, then shows the frame before
	/// currentFrame, which is treated here as the last frame of the finished animation.
	/// </summary>
	void HoldAnimationLastFrame(GUIAnimatedSprite sender) {
		sender.OnAnimationComplete = null;
		sender.Show(sender.GetCurrentAnimation(), sender.currentFrame-1);
	}
	
	void HitCompleteToLose(GUIAnimatedSprite sender) {
		// If the angel can still be used, the continue screen decides what happens next; otherwise
		// the lose sequence starts at once.
		if(GameController.instance.canUseAnjinho) {
			GameController.instance.ShowContinueScreen();
		}
		else {
			HitToLose();
		}
	}
	
	void UpdateSkateLoop(GUIAnimatedSprite sender) {
		cascaoSounds.PlaySkateMain();
	}
	
	SoundObject birdsLoop;
}
