/*
 * Persistent singleton that performs every scene change. ChangeScene kills all tweens, raises
 * OnSceneChange so scenes can tear down, stores the target and starts a coroutine. The coroutine
 * may save and upload progress, waits for the end of the frame, loads the Loading scene, waits one
 * more frame, renews the GUI helpers and hands the stored target to LoadingScene to finish the
 * load.
 */
using System.Collections;

using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;



public class SceneChanger : InsaneMonoBehaviour 
{
    #region Eventos
    public delegate void SceneChangerEvent();
    /// <summary>
    /// Starts with an empty handler so raising the event never finds it null, even with no
    /// subscribers.
    /// </summary>
    public static event SceneChangerEvent OnSceneChange = delegate { };
    #endregion

    public static SceneChanger instance
    {
        get;
        private set;
    }

    public override void Awake()
    {
        base.Awake();
        // Keeps this object across level loads, which the coroutine needs since it keeps running
        // after LoadLevel.
        DontDestroyOnLoad(this);

        instance = this;
    }
    
    private Scenes sceneToLoad;
                
    public void ChangeScene(Scenes pSceneToLoad, 
                            bool pSaveProgress = false)
    {   
        HOTween.Kill();
        OnSceneChange();

        sceneToLoad = pSceneToLoad;
        StartCoroutine(DoChangeScene(pSaveProgress));
    }

	private IEnumerator DoChangeScene (bool pSaveProgress)
	{
        // Progress is pushed only when requested, connected and the sync is initialized; otherwise
        // the change proceeds without saving.
        if(pSaveProgress && RemoteConnection.instance.isConnected && PlayerProgressSync.initialized)
        {
            RemoteConnection.instance.ProgressSave();
            RemoteConnection.instance.ProgressUpload();
        }
        
        yield return new WaitForEndOfFrame();

        // GetHashCode on this int-based enum gives its underlying value, 1, passed as the level
        // index.
        Application.LoadLevel(Scenes.Loading.GetHashCode());
        // Waits one frame so the Loading scene has finished loading before its instance and the
        // GUI helpers are touched.
        yield return null;

        GUIHelpers.instance.RenewInstance();
        
		LoadingScene.instance.Init(sceneToLoad);
	}
}
