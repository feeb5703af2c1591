/*
 * Reuses MonoBehaviour instances per prefab. GetObject returns the first listed object that
 * reports FreeToUse and came from the same prefab; otherwise it instantiates a new one and adds it
 * to the list. In both cases it calls Use on the object before returning it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<TPullableObject> where TPullableObject : MonoBehaviour, IPoolable
{
    private readonly List<TPullableObject> objects;

    public Pool(int capacity)
    {
        objects = new List<TPullableObject>(capacity);
    }

    /// <summary>
    /// Only forgets the references; the pooled GameObjects are not destroyed.
    /// </summary>
    public void Clear()
    {
        objects.Clear();
    }

    public TPullableObject GetObject(GameObject prefab, GameObject parent = null)
    {
        var isFreeObjectFound = false;
        var findedObject = default(TPullableObject);
        foreach (var obj in objects)
        {
            if (obj.FreeToUse && obj.Prefab == prefab)
            {
                isFreeObjectFound = true;
                findedObject = obj;
                break;
            }
        }
        if (!isFreeObjectFound)
        {
            findedObject = Create(prefab, parent);
            objects.Add(findedObject);
        }
        findedObject.Use();
        return findedObject;
    }

    private TPullableObject Create(GameObject prefab, GameObject parent = null)
    {
        GameObject instantiatedObj;
        if (parent == null)
        {
            instantiatedObj = Object.Instantiate(prefab);
        }
        else
        {
            instantiatedObj = NGUITools.AddChild(parent, prefab);
        }
        // The prefab must carry a TPullableObject component; otherwise result is null and the next
        // line throws.
        var result = instantiatedObj.GetComponent<TPullableObject>();
        result.Prefab = prefab;
        return result;
    }
}
