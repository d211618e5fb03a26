using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

public class MapSceneGiftProfileImageData
{
	private static Dictionary<string, MapSceneGiftProfileImageData> _dict;
	private static Dictionary<string, MapSceneGiftProfileImageData> dict
	{
		get
		{
			if(_dict == null)
			{
				_dict = new Dictionary<string, MapSceneGiftProfileImageData>();
			}
			return _dict;
		}
	} 
	public MapSceneGiftProfileImageData(string id)
	{
		this.id = id;
		this.textureUv = new Rect(0,0,0,0);
		dict[id] = this;
	}
	
	public MapSceneGiftProfileImageData(string id, Rect uv)
	{
		this.id = id;
		this.textureUv = uv;
		dict[id] = this;
	}
	
	public string id
	{
		get; private set;
	}
	
	public Rect textureUv
	{
		get; set;
	}
	
	public static Rect GetTextureUvById(string fbid)
	{
		if(dict.ContainsKey(fbid))
		{
			return dict[fbid].textureUv;
		}
		return new Rect(0,0,0,0);
	}
	
	public override string ToString ()
	{
		return string.Format ("[MapSceneGiftProfileImageData] (id={0})", id);
	}
}

public class MapSceneGiftProfilImageLoader : MonoBehaviour
{
	public static MapSceneGiftProfilImageLoader instance;
	public delegate void ImageLoadDelegate();
	public event ImageLoadDelegate OnImageLoaded = delegate{};
	public List<MapSceneGiftProfileImageData> loadedTextures;
	public Texture2D atlas;
	private Rect[] _textureRects;
	private List<Texture2D> _textureList;
	private Vector2 _atlasSize;
	
	public void Awake()
   	{
		instance = this;
		_textureList = new List<Texture2D>();
		loadedTextures = new List<MapSceneGiftProfileImageData>();
		atlas = new Texture2D( 2, 2, TextureFormat.ARGB32, false, true );
		_atlasSize = new Vector2(2f,2f);
   	}
	
	public void Start()
	{
		GUIManager.instance.sheets[(int)GUISheetsEnum.FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2].manager.material.SetTexture("_MainTex", atlas);
	}
	
	public void ResetInfos()
	{
		_textureList.Clear();
		loadedTextures.Clear();
		
		_textureList = new List<Texture2D>();
		loadedTextures = new List<MapSceneGiftProfileImageData>();
		atlas = new Texture2D( 2, 2, TextureFormat.ARGB32, false, true );
		_atlasSize = new Vector2(2f,2f);
		
		GUIManager.instance.sheets[(int)GUISheetsEnum.FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2].manager.material.SetTexture("_MainTex", atlas);
	}
	
	public void LoadFacebookProfileImage(string pId, bool pSaveImave = false)
	{
		switch(Application.internetReachability)
		{
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				StartCoroutine(DoLoadImage(pId, string.Format("http://graph.facebook.com/{0}/picture?width=96&height=96", pId), true));
				break;
			
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				if(File.Exists(string.Format("{0}{1}.png", GetLocalFolderPath(), pId)))
				{
					StartCoroutine(DoLoadImage(pId, string.Format("file://{0}", GetImagePath(pId)), false));
				}
				else
				{
					StartCoroutine(DoLoadImage(pId, string.Format("http://graph.facebook.com/{0}/picture?width=96&height=96", pId), true));
				}
				break;
			
			case NetworkReachability.NotReachable:
				if(File.Exists(string.Format("{0}{1}.png", GetLocalFolderPath(), pId)))
				{
					StartCoroutine(DoLoadImage(pId, string.Format("file://{0}", GetImagePath(pId)), false));
				}
				break;
		}
	}
	
	private IEnumerator DoLoadImage(string pId, string pImageURL, bool pSaveImave = false)
	{
		WWW _loader = new WWW(pImageURL);
		while(!_loader.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(string.IsNullOrEmpty(_loader.error))
		{
			Texture2D _loadedTex = new Texture2D(96, 96);
			_textureList.Add(_loadedTex);
			_loader.LoadImageIntoTexture(_loadedTex);
			MapSceneGiftProfileImageData _data = new MapSceneGiftProfileImageData(pId);
			loadedTextures.Add(_data);
			
			if(pSaveImave)
			{
				byte[] _bytes = _loadedTex.EncodeToPNG();

				if(!Directory.Exists(GetLocalFolderPath()))
				{
					Directory.CreateDirectory(GetLocalFolderPath());
				}
				File.WriteAllBytes(string.Format("{0}{1}.png", GetLocalFolderPath(), pId), _bytes);
				#if UNITY_EDITOR
				Debug.Log(string.Format("Path:\n{0}{1}.png", GetLocalFolderPath(), pId));
				#endif
			}
		}
		else
		{
			Debug.LogWarning("Error loading :: " + pImageURL + " Error :: " + _loader.error);
		}
		
		_textureRects = atlas.PackTextures(_textureList.ToArray(), 1, 2048, false);
		_atlasSize = new Vector2(atlas.width, atlas.height);
	
		for (int i = 0; i < _textureRects.Length; i++) {	
			loadedTextures[i].textureUv = new Rect(
				_textureRects[i].x * _atlasSize.x,
				(1-_textureRects[i].y - _textureRects[i].height) * _atlasSize.y,
				_textureRects[i].width * _atlasSize.x,
				_textureRects[i].height * _atlasSize.y);
		}

		GUIManager.instance.sheets[(int)GUISheetsEnum.FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2].manager.material.SetTexture("_MainTex", atlas);
		GUIManager.instance.sheets[(int)GUISheetsEnum.FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2].manager.RefreshTexture();
		OnImageLoaded();
		
		_loader.Dispose();
		_loader = null;
	}
	
	private string GetLocalFolderPath()
	{
		return Application.persistentDataPath + "/FacebookImages/";
	}
	
	private string GetImagePath(string fbid)
	{
		return string.Format("{0}{1}.png", GetLocalFolderPath(), fbid);
	}
	
	public void Destroy()
	{
		if(_textureList != null)
		{
			for (int i = 0; i < _textureList.Count; i++) 
			{
				_textureList[i] = null;
			}
			_textureList.Clear();
			_textureList = null;
		}
		atlas = null;
	}
}
