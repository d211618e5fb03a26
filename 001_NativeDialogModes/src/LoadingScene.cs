/*
 * Loading screen: Init places an animated sprite in the bottom-right corner and a random tip text.
 * It then starts a coroutine that may save and upload player progress, waits one second and loads
 * the target scene asynchronously. Awake sets the static instance so callers can reach it before
 * they call Init.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : InsaneMonoBehaviour{
	#region Atributos
	public static LoadingScene instance;

	AsyncOperation loading;
	GUIAnimatedSprite cascao;
    GUITextObject tipsTextField;
	#endregion
	
	#region MonoBehaviour
	public override void Awake(){
		base.Awake();
		
		instance = this;

	}
	#endregion
	#region Controle
	public void Init(Scenes pSceneToLoad){
		cascao = GUIManager.instance.AddAnimatedSprite (GUISheetsEnum.LOADINGSCREEN, "cascao", new GUIValues (1, 0, 0, 0), new Vector2(GUIHelpers.instance.innerScale, GUIHelpers.instance.innerScale));
		cascao.Play("branco", -1, 0);
		cascao.xPercent = 0;
        cascao.frameRate = 20;
        // The sprite sits 10 scaled units in from the right and bottom screen edges, measured from
        // its frame size.
        cascao.x = Screen.width - cascao.frameWidth - 10*GUIHelpers.defaultScale;
        cascao.y = Screen.height - cascao.frameHeight - 10*GUIHelpers.defaultScale;
        // Random.Range with int arguments excludes the upper bound, so the keys run from tip1 to
        // tip15.
        string tip = string.Format("tip{0}", Random.Range(1, 16));
        
		tipsTextField = GUIManager.instance.AddText (GUISheetsEnum.LOADINGTEXT, Glossary.Get(tip), new GUIValues (0, 0, 0.5f, 0), GUIHelpers.defaultScale*2f, new GUIValues (1, 0, 1, 0), GUIEnums.TextAlign.CENTER);

        StartCoroutine (LoadNextScene (pSceneToLoad));
	}
	
	IEnumerator LoadNextScene(Scenes pSceneToLoad){
        // Progress is pushed only when the remote connection exists, is initialized and is idle;
        // otherwise loading goes ahead without it.
        if (RemoteConnection.instance != null && RemoteConnection.instance.initialized && RemoteConnection.instance.state == RemoteConnection.RemoteState.IDLE) {
			Debug.Log ("Saving and uploading player progress...");
			RemoteConnection.instance.ProgressSave ();
			RemoteConnection.instance.ProgressUpload ();
        }
		
		yield return new WaitForSeconds (1);
        
        // For an enum the hash code equals its underlying integer, so the Scenes values must line
        // up with the build scene indices.
        loading = Application.LoadLevelAsync (pSceneToLoad.GetHashCode());

		yield return loading;
    }
	
	#endregion
	
}
