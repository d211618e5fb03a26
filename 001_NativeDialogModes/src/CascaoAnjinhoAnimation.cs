/*
 * Runs the revive sequence in which an angel sprite flies in, picks up the running character and
 * carries it while the game continues, then drops it back into play. StartAnimation begins a chain
 * of HOTween tweens whose OnComplete handlers move the sequence on: fly in, lift both sprites,
 * hover with a swaying rotation, and finally, after EndAnimation, return and fly away. While it
 * runs, the real character sprite is hidden and its collider is disabled. The pause handler stays
 * subscribed from StartAnimation until EndAnjinho, and it pauses and resumes every stored tween.
 */
using UnityEngine;
using Holoville.HOTween;

public class CascaoAnjinhoAnimation {
	
	/// <summary>
	/// Static handle to the most recently constructed instance; each constructor call overwrites
	/// it.
	/// </summary>
	public static CascaoAnjinhoAnimation instance;
	
	private CascaoController cascao;
	/// <summary>
	/// Public so that CascaoAnimation can replace it whenever it re-projects the character sprite;
	/// the tweens read its position when they start.
	/// </summary>
	public GUIAnimatedSprite cascaoSprite;
	
	private GUIAnimatedSprite sprite;
	private GUIAnimatedSprite cascaoAnjinho;
	
	/// <summary>
	/// Sign of the sway step in RotateCascao; it flips between -1 and 1.
	/// </summary>
	private int direction = -1;
	
	/// <summary>
	/// Tweened to 0 over 8 seconds by the timer tween. Its changing value is not read here; the
	/// tween's updates are what drive RotateCascao.
	/// </summary>
	public float counter;
	
	private Tweener _anjinhoTimerTween = null;
	private Tweener _cascaoTween = null;
	private Tweener _anjinhoTween = null;
	
	public CascaoAnjinhoAnimation(CascaoController cascao, GUIAnimatedSprite cascaoSprite) {
		this.cascao = cascao;
		this.cascaoSprite = cascaoSprite;
		CascaoAnjinhoAnimation.instance = this;
	}
	
	void OnPauseStateChanged (bool pause)
	{
		if(pause)
		{
			OnGamePause();
		}
		else
		{
			OnGameResume();
		}
	}
	
	public void StartAnimation() {
		GameController.instance.OnPauseChanged += OnPauseStateChanged;
		
		sprite = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.GAME_CASCAOANJINHO, "anjinho", new GUIValues(0,0,0,0));
		sprite.Play("aberta", -1, 0);
		sprite.scale = new Vector2(GUIHelpers.instance.innerScale, GUIHelpers.instance.innerScale);
		sprite.frameRate = 24;
		// Starts one frame-width off the left edge and vertically centred, then tweens over 0.5 s
		// to half the character's width left of the character.
		sprite.x = -sprite.frameWidth;
		sprite.y = Screen.height/2 - sprite.frameHeight/2;
		
		GameMusicController.instance.PlayAnjinhoMusic();
		
		_anjinhoTween = HOTween.To(sprite, 0.5f, new TweenParms().Prop("x", cascaoSprite.x - cascaoSprite.width * 0.5f).Prop("y", cascaoSprite.y).OnComplete(OnStartAnimationEnded));
		ChunksController.instance.ActivateAnjinho();
	}
	
	void OnStartAnimationEnded() {
		// The character sprite is hidden and its collider disabled, so the carried copy created
		// below stands in for it and nothing collides with it during the carry.
		cascaoSprite.visible = false;
		cascaoSprite.alpha = 0;
		cascao.collider.enabled = false;
		
		sprite.Play("fechada", -1, 0);
		
		cascao.AdvanceCascao();
		cascaoAnjinho = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.GAME_CASCAOANJINHO, "anjinho", new GUIValues(0,0,0,0));
		cascaoAnjinho.Play("levantando", 0, 0);
		cascaoAnjinho.scale = sprite.scale;
		cascaoAnjinho.frameRate = 24;
		
		cascaoAnjinho.x = sprite.x;
		cascaoAnjinho.y = sprite.y - sprite.frameHeight * 0.25f;
		
		_anjinhoTween = HOTween.To(sprite, 0.5f, new TweenParms().Prop("y", Screen.height * 0.1f));
		// Both sprites rise to 10% of the screen height together; only the character copy's tween
		// carries the OnComplete that moves on to the hover phase.
		_cascaoTween = HOTween.To(cascaoAnjinho, 0.5f, new TweenParms().Prop("y", Screen.height * 0.1f).OnComplete(PlayLoopAnimation));
		GameController.instance.ResumeGameSpeed();
	}
	
	void PlayLoopAnimation() {
		_anjinhoTween = HOTween.To(sprite, 0.5f, new TweenParms().Prop("x", Screen.width * 0.25f));
		_cascaoTween = HOTween.To(cascaoAnjinho, 0.5f, new TweenParms().Prop("x", Screen.width * 0.25f));
		cascaoAnjinho.Play("casca", -1, 0);
		cascaoAnjinho.OnAnimationComplete = null;
		cascaoAnjinho.rotationOffset = new Vector2(cascaoAnjinho.frameWidth * 0.4f, 0);
		
		// The Id lets EndAnimation kill this timer by name. RotateCascao runs on each update for
		// the 8 seconds.
		_anjinhoTimerTween = HOTween.To(this, 8.0f, new TweenParms().Prop("counter", 0).OnUpdate(RotateCascao).Id("AnjinhoTimer"));
		// Moves the character's world position to y = 0 while only the carried sprite is visible.
		cascao.transform.position = new Vector3(cascao.transform.position.x, 0, cascao.transform.position.z);
	}
	
	void RotateCascao() {
		if(cascaoAnjinho != null) {
			// Adds 10 × deltaTime per update in the current direction and reverses once the
			// absolute rotation passes 5. At 60 fps each step is about 0.17, so one sweep from 0
			// takes about 30 frames.
			cascaoAnjinho.rotation += 10 * Time.deltaTime * direction;
			if(Mathf.Abs(cascaoAnjinho.rotation) > 5) {
				direction = direction * -1;
			}
		}
	}
	
	public void OnGamePause()
	{
		Debug.Log ("Pause Anjinho Tween");
		if(_anjinhoTimerTween != null)
		{
			HOTween.Pause(_anjinhoTimerTween);
		}
		if(_anjinhoTween != null)
		{
			HOTween.Pause(_anjinhoTween);
		}
		if(_cascaoTween != null)
		{
			HOTween.Pause(_cascaoTween);
		}
		// Besides freezing its own tweens, the angel pauses its music and the game speed, and
		// OnGameResume undoes both.
		GameMusicController.instance.PauseAnjinhoMusic();
		GameController.instance.PauseGameSpeed(true);
	}
	public void OnGameResume()
	{
		Debug.Log ("Resume Anjinho Tween");
		if(_anjinhoTimerTween != null)
		{
			HOTween.Play(_anjinhoTimerTween);
		}
		if(_anjinhoTween != null)
		{
			HOTween.Play(_anjinhoTween);
		}
		if(_cascaoTween != null)
		{
			HOTween.Play(_cascaoTween);
		}
		GameMusicController.instance.ResumeAnjinhoMusic();
		GameController.instance.ResumeGameSpeed();
	}
	
	/// <summary>
	/// Needs cascaoAnjinho to exist, which is only true after OnStartAnimationEnded has run. Any
	/// tweens still running are killed before both sprites are sent back to the character's x over
	/// 0.3 s.
	/// </summary>
	public void EndAnimation() {
		GameController.instance.usingAnjinho = false;
		HOTween.Kill("AnjinhoTimer");
		_anjinhoTimerTween = null;
		
		if(_anjinhoTween != null) _anjinhoTween.Kill();
		if(_cascaoTween != null) _cascaoTween.Kill();
		
		cascaoAnjinho.rotation = 0;
		_anjinhoTween = HOTween.To(sprite, 0.3f, new TweenParms().Prop("x", cascaoSprite.x));
		_cascaoTween = HOTween.To(cascaoAnjinho, 0.3f, new TweenParms().Prop("x", cascaoSprite.x).OnComplete(PlayEnd));
	}
	
	void PlayEnd() {
		// The game is restarted first, then the carried copy is removed and the real sprite and
		// collider are restored, while the angel opens and flies off the top of the screen over
		// 1.5 s.
		cascao.RestartGameFromAnjinho();
		sprite.Play("aberta", -1, 0);
		GUIManager.instance.RemoveAnimatedSprite(cascaoAnjinho);
		cascaoAnjinho = null;
		_anjinhoTween = HOTween.To(sprite, 1.5f, new TweenParms().Prop("y", -sprite.frameHeight * 1.2f).OnComplete(EndAnjinho));		
		
		cascaoSprite.visible = true;
		cascaoSprite.alpha = 1;
		
		cascao.collider.enabled = true;
	}
	void EndAnjinho() {	
		// The pause handler is removed only here, so pause events still reach the tweens during
		// the fly-away.
		GameController.instance.OnPauseChanged -= OnPauseStateChanged;
		GUIManager.instance.RemoveAnimatedSprite(sprite);
		_anjinhoTween = null;
		sprite = null;
	}
}
