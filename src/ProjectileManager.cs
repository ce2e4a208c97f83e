/*
 * Keeps one ProjectilePool per projectile asset name as children of this object and hands out
 * inactive instances from them. LoadProjectile has to finish for a name before
 * GetInactiveProjectile can serve it, and Clear destroys the pools so they can be loaded again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ProjectileManager : SingletonGameObject<ProjectileManager>
{
    private Transform _transform;

    public bool IsLoaded { get; protected set; }

    #region Base functions

    void Awake()
    {
        _transform = transform;
        _dicPool.Clear();
    }
    #endregion

    /// <summary>
    /// Destroys BallPool children and every loaded ProjectilePool object, then empties the lookup
    /// table.
    /// </summary>
    public void Clear()
    {
        BallPool[] ballPools = GetComponentsInChildren<BallPool>();
        foreach (BallPool pool in ballPools)
        {
            Destroy(pool.gameObject);
        }
        foreach (ProjectilePool projectilePool in _dicPool.Values)
        {
            Destroy(projectilePool.gameObject);
        }
        _dicPool.Clear();
    }

    #region Loaded functions

    private Dictionary<string, ProjectilePool> _dicPool = new Dictionary<string, ProjectilePool>();
    /// <summary>
    /// A name already registered is skipped. The prefab comes from Resources under the projectile
    /// folder, and a missing prefab logs an error and registers nothing. One instance is activated
    /// briefly because LoadStuffs starts coroutines on it, which Unity allows only on an active
    /// object, then deactivated so the pool treats it as free again.
    /// </summary>
    public IEnumerator LoadProjectile(string assetName, int instantiateCount)
    {
        if (!_dicPool.ContainsKey(assetName))
        {
            string path = UtilFunctions.GetResourcesPath("Projectiles");
            GameObject prefab = Resources.Load(path + assetName) as GameObject;
            if (prefab == null)
            {
				Debug.LogError("load asset fail : " + assetName);
				yield break;
            }

            GameObject goPool = new GameObject(assetName + "_Pool");
            goPool.transform.SetParent(_transform);
            ProjectilePool pool = goPool.AddComponent<ProjectilePool>();
            pool.Init(assetName, prefab, instantiateCount);

            Projectile projectile = pool.GetInactiveProjectile();
            projectile.gameObject.SetActive(true);

			yield return StartCoroutine(projectile.LoadStuffs());

            projectile.gameObject.SetActive(false);

            // The pool is registered only after loading completes, so GetInactiveProjectile
            // refuses this name until then.
            _dicPool.Add(assetName, pool);
        }
    }
    #endregion

    #region Public functions

    /// <summary>
    /// Returns null and logs an error for names that are not loaded.
    /// </summary>
    public Projectile GetInactiveProjectile(string name)
    {
        if (!_dicPool.ContainsKey(name))
        {
            Debug.LogError("Not loaded projectiles. projectiles name: " + name);
            return null;
        }
        return _dicPool[name].GetInactiveProjectile();
    }
    #endregion
}
