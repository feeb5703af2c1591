using UnityEngine;

/// <summary>
/// Scene singleton of the mini-games. Subclasses declare their own Awake, so Instance is found
/// lazily in the loaded scene and found again after that object is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}

			return instance;
		}
	}
}
