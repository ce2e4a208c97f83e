using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이펙트 매니저
/// </summary>
public class EffectManager : SingletonGameObject<EffectManager>
{
    #region 프로퍼티  
    private Transform _transform;                                 // Transform 객체

    private Dictionary<string, EffectPool> _dicPool = new Dictionary<string, EffectPool>();      // key: 이펙트명, value: 오브젝트 풀
    #endregion //프로퍼티

    #region 스태틱
    #endregion //스태틱

    #region 맴버
    #endregion //멤버

    void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// 이펙트 로드
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public IEnumerator LoadEffect(string assetName)
    {
        // Loading is done once per name. On failure no pool is added, and later lookups for that
        // name log an error.
        if (_dicPool.ContainsKey(assetName) == false)
        {
            string path = UtilFunctions.GetResourcesPath("Effects");
            GameObject prefab = Resources.Load(path + assetName) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("load asset fail : " + assetName);
                yield break;
            }

            // Each effect name gets its own child object holding its pool.
            GameObject go = new GameObject(assetName + "_Pool");
            go.transform.SetParent(_transform);

            EffectPool pool = go.AddComponent<EffectPool>();
            pool.Init(assetName, prefab);
            _dicPool.Add(assetName, pool);
        }
    }

    /// <summary>
    /// 새로 생성한 이펙트 반환
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public ParticleSystem InstantiateEffect(string name)
    {
        if (_dicPool.ContainsKey(name) == false)
        {
            Debug.LogError("Not loaded effect. effect name: " + name);
            return null;
        }
        return _dicPool[name].InstantiateEffect();
    }

    /// <summary>
    /// 비활성화 상태의 이펙트 반환
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public ParticleSystem GetInactiveEffect(string name)
    {
        if (_dicPool.ContainsKey(name) == false)
        {
            Debug.LogError("Not loaded effect. effect name: " + name);
            return null;
        }
        return _dicPool[name].GetInactiveEffect();
    }

    /// <summary>
    /// 비활성화 상태면 컷팅한 후 반환
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public ParticleSystem CutInactiveEffect(string name)
    {
        // The returned effect is taken out of the pool and the caller owns it from then on.
        if (_dicPool.ContainsKey(name) == false)
        {
            Debug.LogError("Not loaded effect. effect name: " + name);
            return null;
        }
        return _dicPool[name].CutInactiveEffect();
    }

    /// <summary>
    /// 이펙트 재생
    /// </summary>
    /// <param name="name"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public ParticleSystem Play(string name, Vector3 position)
    {
        // Reuses any particle that is not playing; the pool grows when all are busy.
        ParticleSystem particle = GetInactiveEffect(name);
        particle.transform.position = position;
        particle.Play();
        return particle;
    }
}
