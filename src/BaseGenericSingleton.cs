/*
 * Stores the awakened singleton in a static property that is separate for each closed type T,
 * which BaseSingleton.Awake checks.
 */
using UnityEngine;

public class BaseGenericSingleton<T> : BaseSingleton where T : BaseGenericSingleton<T>
{
    public static T Instance { get; private set; }

    protected override void StoreInstance()
    {
        Instance = (T) this;
    }

    protected override BaseSingleton GetInstance()
    {
        return Instance;
    }
}
