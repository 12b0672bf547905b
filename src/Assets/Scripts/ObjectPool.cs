/*
 * Lazily creates one ObjectPool on the first GetInstance call. It holds two string-keyed
 * dictionaries, one for lists of pooled GameObjects and one for prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{

    private static ObjectPool instance;
    private Dictionary<string, List<GameObject>> pool;
    private Dictionary<string, GameObject> prefabs;

    private ObjectPool()
    {
        pool = new Dictionary<string, List<GameObject>>();
        prefabs = new Dictionary<string, GameObject>();
    }

    public static ObjectPool GetInstance()
    {
        if (instance == null)
        {
            instance = new ObjectPool();
        }
        return instance;
    }


}
