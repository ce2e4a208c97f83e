/*
 * Holds instances of one projectile prefab, treats any instance whose GameObject is inactive as
 * free, and grows by one instance when none is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectilePool : MonoBehaviour
{
    private Transform _transform;

    private string _name;
    private GameObject _prefab;
    private List<Projectile> _listProjectile = new List<Projectile>();

    #region Base functions

    void Awake()
    {
        _transform = transform;
    }
    #endregion

    /// <summary>
    /// Pre-creates instantiateCount inactive instances; with a count of zero the pool grows only on
    /// demand.
    /// </summary>
    public void Init(string name, GameObject prefab, int instantiateCount)
    {
        _name = name;
        _prefab = prefab;

        _listProjectile.Clear();

        for (int i = 0; i < instantiateCount; i++)
        {
            InstantiateProjectile();
        }
    }

    #region Instantiate functions

    public Projectile InstantiateProjectile()
    {
        if (_prefab == null)
        {
            Debug.LogError("No projectile prefab. name: " + _name);
            return null;
        }

        GameObject go = Instantiate(_prefab);
        go.transform.SetParent(_transform);

        Projectile iTem = go.GetComponent<Projectile>();
        if (iTem == null)
        {
            Debug.LogError("Can't find projectile component. name: " + _name);
            return null;
        }

        // Instances start inactive so GetInactiveProjectile counts them as free.
        go.SetActive(false);
        _listProjectile.Add(iTem);
        return iTem;
    }
    #endregion

    #region Public functions

    /// <summary>
    /// True as soon as any instance is found active.
    /// </summary>
    public bool IsRemainActiveProjectile()
    {
        for (int i = 0; i < _listProjectile.Count; i++)
        {
            if (_listProjectile[i].gameObject.activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first instance whose activeSelf is false without activating it, so the same
    /// instance comes back again until the caller activates it, as StartOperation does.
    /// </summary>
    public Projectile GetInactiveProjectile()
    {
        for (int i = 0; i < _listProjectile.Count; i++)
        {
            if (!_listProjectile[i].gameObject.activeSelf)
            {
                return _listProjectile[i];
            }
        }
        return InstantiateProjectile();
    }
    #endregion
}
