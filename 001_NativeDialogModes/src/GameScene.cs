/*
 * Scene base that, on wake, spawns the scene-changer and persistent sound player prefabs only when
 * no instance of each exists yet, then applies the stored sound setting to the sound manager on
 * Start.
 */
using UnityEngine;

public class GameScene : InsaneMonoBehaviour {

	public SceneChanger changer;
	public PersistentSoundPlayer soundPlayer;

	public override void Awake(){
		base.Awake ();

		if (SceneChanger.instance == null) {
			if(changer != null){
				GameObject.Instantiate(changer);
			}else{
				Debug.LogWarning("SceneChanger nao definido");
			}
		}

		if (PersistentSoundPlayer.instance == null && soundPlayer != null) {
			GameObject.Instantiate(soundPlayer);
		}
	}
	
	public void Start()
	{
		SoundManager.instance.soundsEnabled = PlayerPrefsManager.instance.GetSoundState();
    }
	
	public override void Update ()
	{
		base.Update();
	}


}
