/*
 * Holds the store identifiers used to open the app rating page, read from an XML document's
 * appleId and playStoreId nodes. The lazy singleton initializes on first access with forceLocal,
 * so it parses the bundled resource. The remote path instead downloads the XML in a coroutine and
 * parses the bundled text if the request errors. OnDataLoaded fires after each parse.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;

public class ReviewRequest {

	public delegate void ReviewRequestHandler();
	public ReviewRequestHandler OnDataLoaded;

	static ReviewRequest _instance;
	public static ReviewRequest instance {
		get {
			if(_instance == null){
				_instance = new ReviewRequest ();
				// Passing true makes first access always take the bundled path.
				_instance.Initialize (true);
			} 
			return _instance;
		}
		private set {
			_instance = value;
		}
	}

	#region Constructor

	bool initialized = false;

	TextAsset localXml;

	#endregion

	#region Properties
	public string appId 
	{
		get;private set;
	}

	public string playStoreId 
	{
		get;private set;
	}
	#endregion

	#region Initialization
	void Initialize(bool forceLocal = false){
		if (!initialized) {
			// The bundled XML is used in the editor, when forced, or whenever the device is not on
			// a local-area connection, so mobile data also uses it.
			if (Application.isEditor || forceLocal || Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
				InitializeLocal();
			}else{
				InitializeRemote();
			}
			initialized = true;
		}
	}

	void InitializeLocal(){
		localXml = Resources.Load<TextAsset>("XML/"+"review");
		Parse (localXml.text, Glossary.selectedLanguage.ToString ());
	}

	void InitializeRemote(){
		LoadRemoteXML ("http://www.reviewhost.example/cascao/review.xml");
	}

	void LoadRemoteXML(string url){
		MainThread.helper.StartCoroutine(_LoadRemoteXMLCoroutine (url));
	}

	IEnumerator _LoadRemoteXMLCoroutine(string url){
		WWW request = new WWW (url);
		// The download is polled every 0.1 seconds until it finishes.
		while (!request.isDone) {
			yield return new WaitForSeconds (0.1f);	
		}

		if (request.error == null) {
			Parse (request.text, Glossary.selectedLanguage.ToString ());
		}else {
			Parse(localXml.text, Glossary.selectedLanguage.ToString ());
		}
	}

	void Parse(string xmlString, string language){
		XmlDocument xmlDocument = new XmlDocument ();
		// With no resolver, external entities and DTDs referenced by the document are not fetched.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml (xmlString);

		// Each id is the value of the first child node of its element, which is the text inside
		// the tag.
		appId = xmlDocument.SelectSingleNode("xml/review/appleId").ChildNodes[0].Value;
		playStoreId = xmlDocument.SelectSingleNode("xml/review/playStoreId").ChildNodes[0].Value;

		if (OnDataLoaded != null) {
			OnDataLoaded ();
		}
	}
	#endregion

	public void DoAskForReview() {

		string url = string.Empty;
		// The market scheme opens the Play Store listing for playStoreId.
		url = "market://details?id=" + playStoreId;

		if (!Application.isEditor) {
			// The rating state is stored as RATED only on devices, before the store page opens;
			// the editor just logs the link.
			PlayerPrefsManager.instance.SetRatingState(PlayerPrefsManager.RatingState.RATED);
            Application.OpenURL(url);
        }

        Debug.Log("Review Request: " + url);

    }

	//Retorna -1 se não estiver rodando em iOS
	public float iOSVersion{
		// Only the major version is parsed, so "10.3" gives 10.
		get{
			float value = -1;
			string stringVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			
			// The text before the first dot must parse as a number; strings from other platforms
			// usually start with a name, so the parse fails and -1 is returned.
			if (!float.TryParse (stringVersion.Split ('.')[0], out value)) {
				value = -1;
			}
			return value;
		}
	}
}
