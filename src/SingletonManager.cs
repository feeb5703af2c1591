/*
 * Creates the singleton prefabs listed in singletons unless SlibBridge reports test mode, in which
 * case this object is destroyed at once.
 */
using UnityEngine;

public class SingletonManager : MonoBehaviour
{
    public BaseSingleton[] singletons;

    public void Awake()
    {
        if (SlibBridge.IsTestMode())
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            foreach (var singleton in singletons)
            {
                InitializeSingleton(singleton);
            }
        }
    }

    private static void InitializeSingleton(BaseSingleton singleton)
    {
        if (singleton.IsUnique())
        {
            var instance = Instantiate(singleton.gameObject);
            // Restores the prefab's name, dropping the (Clone) suffix Unity adds.
            instance.name = singleton.gameObject.name;
        }
    }
}
