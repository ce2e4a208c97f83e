/*
 * Keeps a static, name-keyed cache of prefabs loaded from a Resources folder, from which callers
 * fetch or instantiate copies; entries stay until they are removed.
 */
using System.Collections.Generic;
using UnityEngine;


public class ResourcesManager
{
    private static Dictionary<string, GameObject> _cache = new Dictionary<string, GameObject>();


    public static void Load(string subfolder)
    {
        Object[] array = Resources.LoadAll(subfolder);
        for (int i = 0; i < array.Length; i++)
        {
            // Every asset in the folder must be a GameObject or the cast throws; a repeated name
            // overwrites the earlier entry.
            GameObject go = (GameObject)array[i];
            _cache[go.name] = go;
        }
    }

    public static GameObject Get(string key)
    {
        // A key that was never loaded makes the indexer throw KeyNotFoundException, and Instance
        // fails the same way.
        return _cache[key];
    }

    public static GameObject Instance(string key, string name, float x, float y, float z)
    {
        GameObject go = (GameObject)MonoBehaviour.Instantiate(_cache[key], new Vector3(x, y, z), Quaternion.identity);
        go.name = name;

        return go;
    }


    public static void Remove(params string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            string route = args[i];
            // Names not in the cache are skipped without error.
            _cache.Remove(route);
        }
    }
    public static void RemoveAll()
    {
        _cache.Clear();
    }
}
