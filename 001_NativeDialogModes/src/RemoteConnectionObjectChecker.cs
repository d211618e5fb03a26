/*
 * Awake instantiates the assigned remote connection prefab unless already initialized, then
 * destroys this object; with no prefab it only logs a warning.
 */
using UnityEngine;

public class RemoteConnectionObjectChecker : MonoBehaviour
{
    public GameObject remoteConnectionObject;

    public void Awake()
    {
        if (remoteConnectionObject == null)
        {
            Debug.LogWarning("Remote Object nao atribuido");
            return;
        }
        if (!RemoteConnection.instance.initialized)
            Instantiate(remoteConnectionObject);
        Destroy(gameObject);
        Destroy(this);
    }
}
