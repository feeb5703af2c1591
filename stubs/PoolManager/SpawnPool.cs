// Stand-in for the PoolManager plug-in: a pool that spawns and despawns instances of its named prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Registers under poolName (or its GameObject's name) when it wakes. prefabs holds the
	/// templates (inactive, or prefab assets outside the scene), found by GameObject name. An instance
	/// is named like its prefab, parented under the pool, and gets OnSpawned(pool) when spawned.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		public List<GameObject> prefabs = new List<GameObject>();

		private readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
		private readonly List<Transform> despawned = new List<Transform>();

		private void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
			{
				poolName = name;
			}
			PoolManager.Pools.Add(this);
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public Transform Spawn(string prefabName)
		{
			return Activate(Take(prefabName));
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			Transform instance = Take(prefabName);
			instance.position = pos;
			instance.rotation = rot;
			return Activate(instance);
		}

		public void Despawn(Transform instance)
		{
			instance.gameObject.SetActive(false);
			if (!despawned.Contains(instance))
			{
				despawned.Add(instance);
			}
		}

		private Transform Take(string prefabName)
		{
			Transform instance = despawned.Find(t => t != null && prefabOf[t] == prefabName);
			if (instance != null)
			{
				despawned.Remove(instance);
				return instance;
			}
			GameObject copy = Instantiate(prefabs.Find(p => p.name == prefabName));
			copy.name = prefabName;
			instance = copy.transform;
			instance.SetParent(transform);
			prefabOf[instance] = prefabName;
			return instance;
		}

		private Transform Activate(Transform instance)
		{
			instance.gameObject.SetActive(true);
			instance.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return instance;
		}
	}
}
