using UnityEngine;

/// <summary>
/// Object that a Pool hands out again once it reports FreeToUse.
/// </summary>
public interface IPoolable
{
	bool FreeToUse { get; }

	GameObject Prefab { get; set; }

	void Use();
}
