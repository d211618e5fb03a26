using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads friends' 64x64 profile pictures, from the web or from PNG files cached under
/// persistentDataPath, and raises AllImagesLoaded once every request has either succeeded or
/// failed.
/// </summary>
public class FriendsImageLoader
{
    // Delegate que sera invocado
    public delegate void ImageLoad(List<UserPictureData> pictures);

    // Evento para informar quando terminar de carregar as imagens
    public event ImageLoad AllImagesLoaded = delegate { };

    // Game object para receber o componente auxiliar
    private static GameObject _friendsObject;
    // Instancia do componente auxiliar
    private static FriendsImageLoaderHelper _helperInstance;

    // Fotos carregadas
    private List<UserPictureData> pictures;
    // Total de imagens a carregar
    private int imageToLoadCount;
    // Total de imagens carregadas
    private int loadedImageCount;
    // Total de erros
    private int imageLoadError;

    // Instancia remota
    private static FriendsImageLoaderHelper helperInstance
    {
        get
        {
            if (_helperInstance == null)
            {
                _friendsObject = new GameObject("_Friends Image Loader");
                _helperInstance = _friendsObject.AddComponent<FriendsImageLoaderHelper>();
            }
            return _helperInstance;
        }
    }

    // Informa se as imagens foram carregadas
    public static bool imagesLoaded { get; private set; }

    // Destruir esse componente e aplicar todas as correcoes de memoria
    public void Destroy()
    {
        // Destroying the helper stops every running LoadImage coroutine, so AllImagesLoaded may
        // never fire.
        if (_helperInstance != null)
        {
            GameObject.Destroy(_helperInstance);
            GameObject.Destroy(_friendsObject);
        }
        AllImagesLoaded = null;
        // Throws if GetImages was never called, since pictures is only created there.
        pictures.Clear();
        pictures = null;
    }

    // Metodo publico para o componente carregar imagens
    public void GetImages(string[] fbids)
    {
        // Counters start from zero on every call, so the completion check sees only this request.
        imageToLoadCount = fbids.Length;
        loadedImageCount = 0;
        imageLoadError = 0;
        pictures = new List<UserPictureData>();
        if (imageToLoadCount == 0)
        {
            AllImagesLoaded(pictures);
            return;
        }

        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                LoadInternet(fbids);
                break;
            // Each id's file is checked; cached ids are read from disk and the rest are downloaded.
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                LoadLocal(fbids);
                break;
            // Offline, cached ids are read from disk and the rest count as errors.
            case NetworkReachability.NotReachable:
                LoadLocal(fbids);
                break;
        }
    }

    // Carregar as imagens na Internet
    private void LoadInternet(string[] fbids)
    {
        string url;
        for (uint i = 0; i < imageToLoadCount; i++)
        {
            url = string.Format
                ("http://graph.facebook.com/{0}/picture?width=64&height=64",
                fbids[i]);
            // Only web loads pass saveImave, so downloaded pictures are written to the local
            // cache.
            helperInstance.StartCoroutine(LoadImage(fbids[i], url, true));
        }
    }

    // Idem, de arquivos locais quando existirem, senao da Internet
    private void LoadLocal(string[] fbids)
    {
        string url;
        for (uint i = 0; i < imageToLoadCount; i++)
        {
            if (File.Exists(GetImagePath(fbids[i])))
            {
                url = string.Format("file://{0}", GetImagePath(fbids[i]));
                helperInstance.StartCoroutine(LoadImage(fbids[i], url));
            }
            else
            {
                url = string.Format
                    ("http://graph.facebook.com/{0}/picture?width=64&height=64",
                    fbids[i]);
                helperInstance.StartCoroutine(LoadImage(fbids[i], url, true));
            }
        }
    }

    // Subrotina para carregar imagem, apliquei IEnumerator porque facilita
    // o carregamento de todas as imagens necessarias do Facebook
    private IEnumerator LoadImage(string id, string path, bool saveImave = false)
    {
        WWW loader = new WWW(path);
        while (!loader.isDone)
            yield return new WaitForEndOfFrame();

        if (string.IsNullOrEmpty(loader.error))
        {
            if (!string.IsNullOrEmpty(id))
            {
                Texture2D loadedTex = new Texture2D(64, 64);
                loader.LoadImageIntoTexture(loadedTex);
                UserPictureData picture = new UserPictureData(id, loadedTex);
                pictures.Add(picture);

                if (saveImave)
                {
                    byte[] bytes = loadedTex.EncodeToPNG();
                    if (!Directory.Exists(GetLocalFolderPath()))
                        Directory.CreateDirectory(GetLocalFolderPath());
                    File.WriteAllBytes(string.Format
                        ("{0}{1}.png", GetLocalFolderPath(), id), bytes);
                }
                loadedImageCount++;
            }
            else
            {
                Debug.LogWarning("Error: skipping null ID");
                imageLoadError++;
            }
        }
        else
        {
            Debug.LogWarning("Error: " + loader.error);
            imageLoadError++;
        }

        // Completion fires once, when successes plus errors reach the requested count; e.g. 5 ids
        // with 4 loaded and 1 failed gives 4 + 1 = 5.
        if (loadedImageCount + imageLoadError == imageToLoadCount)
        {
            if (imageLoadError > 0)
                Debug.LogWarning(string.Format
                    ("Error loading {0} images.", imageLoadError));

            // The shared helper is destroyed only after the last coroutine finishes; the next
            // helperInstance access creates a fresh one.
            if (_helperInstance != null)
            {
                GameObject.Destroy(_helperInstance);
                GameObject.Destroy(_friendsObject);
            }
            AllImagesLoaded(pictures);
        }
        loader.Dispose();
        loader = null;
    }

    // Obter a URL para o caminho padronizado
    private string GetLocalFolderPath()
    {
        return Application.persistentDataPath + "/FacebookImages/";
    }
    // Obter o path da imagem
    private string GetImagePath(string fbid)
    {
        return string.Format("{0}{1}.png", GetLocalFolderPath(), fbid);
    }
}
