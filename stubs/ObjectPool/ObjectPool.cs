// Stand-in for the ObjectPool extension methods: a pool per prefab of inactive copies kept under
// one "ObjectPool" object that survives scene loads. Spawn reuses a pooled copy (else instantiates
// one) and places and activates it; Recycle sends a spawned copy back to its pool, deactivated,
// and destroys any other object.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    private static readonly Dictionary<GameObject, List<GameObject>> _pooled = new Dictionary<GameObject, List<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> _spawned = new Dictionary<GameObject, GameObject>();
    private static GameObject _root;

    private static Transform root
    {
        get
        {
            if (_root == null)
            {
                _root = new GameObject("ObjectPool");
                Object.DontDestroyOnLoad(_root);
            }
            return _root.transform;
        }
    }

    #region Pool

    /// <summary>Makes the prefab's pool with that many inactive copies; a pool that exists is left as it is.</summary>
    public static void CreatePool(this GameObject prefab, int initialPoolSize)
    {
        if (_pooled.ContainsKey(prefab)) return;
        List<GameObject> list = new List<GameObject>();
        _pooled[prefab] = list;
        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject obj = Object.Instantiate(prefab);
            obj.SetActive(false);
            obj.transform.parent = root;
            list.Add(obj);
        }
    }

    public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
    {
        CreatePool(prefab.gameObject, initialPoolSize);
    }

    /// <summary>How many inactive copies wait in the prefab's pool (0 without a pool).</summary>
    public static int CountPooled(this GameObject prefab)
    {
        List<GameObject> list;
        if (!_pooled.TryGetValue(prefab, out list)) return 0;
        list.RemoveAll(x => x == null);
        return list.Count;
    }

    public static int CountPooled<T>(this T prefab) where T : Component
    {
        return CountPooled(prefab.gameObject);
    }

    /// <summary>Destroys the inactive copies waiting in the prefab's pool.</summary>
    public static void DestroyPooled(this GameObject prefab)
    {
        List<GameObject> list;
        if (!_pooled.TryGetValue(prefab, out list)) return;
        foreach (GameObject obj in list) Object.Destroy(obj);
        list.Clear();
    }

    public static void DestroyPooled<T>(this T prefab) where T : Component
    {
        DestroyPooled(prefab.gameObject);
    }

    #endregion

    #region Spawn

    /// <summary>
    /// A pooled copy if one waits, else a new one (counted as the pool's when the prefab has a
    /// pool), under parent at that local position and rotation, active.
    /// </summary>
    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
    {
        List<GameObject> list;
        GameObject obj = null;
        if (_pooled.TryGetValue(prefab, out list))
        {
            list.RemoveAll(x => x == null);
            if (list.Count > 0)
            {
                obj = list[0];
                list.RemoveAt(0);
            }
            else obj = Object.Instantiate(prefab);
            _spawned[obj] = prefab;
        }
        else obj = Object.Instantiate(prefab);

        Transform t = obj.transform;
        t.parent = parent;
        t.localPosition = position;
        t.localRotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        return Spawn(prefab, null, prefab.transform.localPosition, prefab.transform.localRotation);
    }

    public static T Spawn<T>(this T prefab) where T : Component
    {
        return Spawn(prefab.gameObject).GetComponent<T>();
    }

    #endregion

    #region Recycle

    /// <summary>A copy spawned from a pool goes back to it, deactivated; any other object is destroyed.</summary>
    public static void Recycle(this GameObject obj)
    {
        GameObject prefab;
        if (_spawned.TryGetValue(obj, out prefab))
        {
            _spawned.Remove(obj);
            obj.SetActive(false);
            obj.transform.parent = root;
            _pooled[prefab].Add(obj);
        }
        else Object.Destroy(obj);
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        Recycle(obj.gameObject);
    }

    #endregion
}
