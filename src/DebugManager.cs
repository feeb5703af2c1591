/*
 * A singleton that holds a serialized array of debug prefab names, filled in through the Unity
 * Inspector.
 */
using UnityEngine;

public class DebugManager : BaseGenericSingleton<DebugManager>
{
    [SerializeField]
    protected string[] debugPrefabs;


}
