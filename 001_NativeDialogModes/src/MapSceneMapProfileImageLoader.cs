/*
 * Downloads or reads profile images, packs them together with two frame textures into one atlas,
 * and sets that atlas on the material of GUI sheet 9. Awake seeds _textureList and loadedTextures
 * with the frames at indices 0 and 1. Each successful load appends one texture and one data entry
 * together, so packed rect i always belongs to loadedTextures[i]. A finished load only sets
 * needRepack; the next Update repacks once and raises OnImageLoaded. PackTexture writes pixel UVs
 * onto the same data objects that the static id lookup returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class MapSceneMapProfileImageLoader : MonoBehaviour {
    public delegate void ImageLoadDelegate();
    public event ImageLoadDelegate OnImageLoaded = delegate {};

    public static MapSceneMapProfileImageLoader instance;
    public List<MapSceneMapProfileImageData> loadedTextures;
    public Texture2D atlas;
    public Texture2D frameTexture;
    public Texture2D frameTextureHollow;

    private Rect[] _textureRects;
    private List<Texture2D> _textureList;
    private Vector2 _atlasSize;
    private bool needRepack;

    public void Awake() {
        // Other code reaches the loader through this static field; a second instance overwrites
        // it.
        instance = this;

        _textureList = new List<Texture2D>();
        _textureList.Add( frameTexture );
        _textureList.Add( frameTextureHollow );

        loadedTextures = new List<MapSceneMapProfileImageData>();
        loadedTextures.Add( new MapSceneMapProfileImageData("frame") );
        loadedTextures.Add( new MapSceneMapProfileImageData("frameHollow") );

        // A 2x2 placeholder: PackTextures resizes it, and _atlasSize is replaced with the real
        // size after each pack.
        atlas = new Texture2D( 2, 2, TextureFormat.ARGB32, false, true );
        _atlasSize = new Vector2( 2048, 2048 );
    }

    public void Start() {
        GUIManager.instance.sheets[9].manager.material.SetTexture( "_MainTex", atlas );
        PackTexture();
    }

	public void LoadFacebookProfileImage( string pId, bool pSaveImave = false ) {
        NetworkReachability _reachability = Application.internetReachability;

        // On mobile data the image is downloaded and saved. On Wifi a cached PNG is preferred, and
        // it is downloaded and saved only if none exists. Offline, only a cached file is used;
        // without one nothing loads and no repack is requested.
        switch ( _reachability ) {
            case NetworkReachability.ReachableViaCarrierDataNetwork:   // 2 = using cellular network
                StartCoroutine( DoLoadImage( pId, "http://graph.facebook.com/" + pId + "/picture?width=64&height=64", true ) );
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:     // 1 = using Wifi network
                if ( File.Exists( GetLocalFolderPath() + pId + ".png" ) )                    
                    StartCoroutine( DoLoadImage( pId, "file://" + GetImagePath( pId ), false ) );
                else
                    StartCoroutine( DoLoadImage( pId, "http://graph.facebook.com/" + pId + "/picture?width=64&height=64", true ) );
                break;
            case NetworkReachability.NotReachable:                     // 0 = no network
                // Do Local
                if ( File.Exists( GetLocalFolderPath() + pId + ".png" ) )                    
                    StartCoroutine( DoLoadImage( pId, "file://" + GetImagePath( pId ), false ) );
                break;
	    }
	}
	
	private IEnumerator DoLoadImage( string pId, string pImageURL, bool pSaveImave = false ) {      	     	    
        WWW _loader = new WWW( pImageURL );

        // Polls once per frame until the request finishes.
        while (!_loader.isDone)
            yield return new WaitForEndOfFrame();

        // The null check makes loads that finish after Destroy skip adding textures.
        if ( String.IsNullOrEmpty( _loader.error ) && _textureList != null ) {
            Texture2D _loadedTex = new Texture2D( 64, 64 );
			// The texture and its data entry are appended in the same step so that their indices
			// stay aligned for PackTexture.
			_textureList.Add( _loadedTex );
            _loader.LoadImageIntoTexture( _loadedTex );
            MapSceneMapProfileImageData _data = new MapSceneMapProfileImageData( pId );
            loadedTextures.Add( _data );

			if ( pSaveImave ) {
		        byte[] _bytes = _loadedTex.EncodeToPNG();
	            // Save to disk
		        if ( !Directory.Exists( GetLocalFolderPath() ) )
		            Directory.CreateDirectory( GetLocalFolderPath() );
		        // This is the file that the later reachability branches check for.
		        File.WriteAllBytes( GetLocalFolderPath() + pId + ".png", _bytes );
			}
        } else {
            Debug.LogWarning( "MapSceneMapProfileImageLoader :: LOAD ERROR :: " + _loader.error );
        }
		
		// Set even after an error, so a failed load still causes one repack.
		needRepack = true;
        _loader.Dispose();
        _loader = null;
    }

    public void Update() {
        // Many loads finishing within one frame cause only one repack and one OnImageLoaded call.
        if (needRepack) {
            PackTexture();
            OnImageLoaded();
            needRepack = false;
        }
    }
	
	private void PackTexture() {
        // Padding is 1 and the maximum size 2048. The returned rects are normalized to 0..1 with
        // the origin at the bottom left.
        _textureRects = atlas.PackTextures( _textureList.ToArray(), 1, 2048, false );
        _atlasSize = new Vector2( atlas.width, atlas.height );
		for ( int i = 0; i < _textureRects.Length; i++ ) {
            // Converts to pixels measured from the top: y = (1 - y - height) * atlas height.
            // Example: an atlas 256 tall with rect y 0 and height 0.25 gives (1 - 0 - 0.25) * 256
            // = 192.
            loadedTextures[i].textureUv = new Rect( _textureRects[i].x * _atlasSize.x,
                                                    (1f-_textureRects[i].y - _textureRects[i].height) * _atlasSize.y,
                                                     _textureRects[i].width * _atlasSize.x, _textureRects[i].height * _atlasSize.y);
		}
        GUIManager.instance.sheets[9].manager.material.SetTexture( "_MainTex", atlas );
		GUIManager.instance.sheets[9].manager.RefreshTexture();
	}

    private string GetLocalFolderPath() {
	    return Application.persistentDataPath + "/FacebookImages/";
    }

    private string GetImagePath( string fbid ) {
        return GetLocalFolderPath() + fbid + ".png";
    }

    public void Destroy() {
        frameTexture = null;
        frameTextureHollow = null;

        if (_textureList != null) {
            for ( int i = 0; i<_textureList.Count; ++i )
                _textureList[i] = null;

            _textureList.Clear();
            _textureList = null;
        }

        // Disabling stops Update, so no further repacks run. Coroutines already started keep
        // running and reach the null check in DoLoadImage.
        enabled = false;
    }
}
