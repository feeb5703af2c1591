/*
 * Gives each subclass T one instance that lives across scene loads and is created on first use.
 * The first read of Instance looks for an existing T in the loaded scenes, and otherwise builds a
 * new GameObject that carries T. Either way the instance is marked DontDestroyOnLoad.
 */
using UnityEngine;

public class BaseGenericManager<T> : MonoBehaviour where T : BaseGenericManager<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof (T)) as T;
                if (instance != null)
                {
                    DontDestroyOnLoad(instance.gameObject);
                }
            }
            if (instance == null)
            {
                var go = new GameObject(typeof (T) + " (Manager)");
                instance = go.AddComponent(typeof (T)) as T;
                if (instance != null)
                {
                    DontDestroyOnLoad(instance.gameObject);
                }
            }
            return instance;
        }
    }

    protected void OnApplicationQuit()
    {
        // Dropping the reference on quit means the next Instance read searches again and, if
        // needed, creates a new one.
        instance = null;
    }
}
