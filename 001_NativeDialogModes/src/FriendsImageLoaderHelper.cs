using UnityEngine;

/// <summary>
/// Host object for the loader's coroutines; DontDestroyOnLoad keeps downloads alive across scene
/// changes.
/// </summary>
public class FriendsImageLoaderHelper : MonoBehaviour
{
    // Contrutor
    private FriendsImageLoaderHelper()
    {
    }

    private void Awake()
    {
        // Para nao ser destruido no Carregamento de cena
        DontDestroyOnLoad(this);
    }
}
