/*
 * Keeps one live copy per singleton type: Awake stores the first object through StoreInstance,
 * makes it survive scene loads and runs UniqueAwake, while any later copy destroys its whole
 * GameObject.
 */
using UnityEngine;

public abstract class BaseSingleton : MonoBehaviour
{
    protected abstract BaseSingleton GetInstance();
    protected abstract void StoreInstance();

    protected virtual void Awake()
    {
        if (IsUnique())
        {
            StoreInstance();
            DontDestroyOnLoad(gameObject);
            UniqueAwake();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool IsUnique()
    {
        return GetInstance() == null || GetInstance().Equals(this);
    }

    protected virtual void UniqueAwake()
    {

    }
}
