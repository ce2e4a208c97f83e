/*
 * Keeps reusable particle instances of one effect prefab under this object. Init must supply the
 * prefab and name before any instance is requested. GetInactiveEffect reuses the first instance
 * that is not playing or creates one; CutInactiveEffect does the same but removes the instance
 * from the list, so the pool stops tracking it and the caller keeps it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이펙트 오브젝트 풀
/// </summary>
public class EffectPool : MonoBehaviour
{
#region 변수  
    private Transform _transform;

    private GameObject _prefab;                                                              // 이펙트 프리팹
    private string _effectName = string.Empty;                                               // 이펙트명: 프로젝터 리소스의 이름과 동일
    /// <summary>
    /// An entry counts as free whenever isPlaying is false.
    /// </summary>
    private List<ParticleSystem> _listEffect = new List<ParticleSystem>();                   // 이펙트 오브젝트 리스트
    #endregion //변수

    #region 스태틱
    #endregion //스태틱

        #region 맴버
    #endregion //멤버

    void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init(string effectName, GameObject prefab)
    {
        _effectName = effectName;
        _prefab = prefab;
    }

    /// <summary>
    /// 새로운 이펙트 생성 후 반환
    /// </summary>
    /// <returns></returns>
    public ParticleSystem InstantiateEffect()
    {
        if (_prefab == null)
        {
            Debug.LogError("No effect prefab. effect name: " + _effectName);
            return null;
        }

        GameObject go = Instantiate(_prefab);
        go.transform.SetParent(_transform);

        // The first ParticleSystem in the spawned hierarchy is the one tracked; if there is none,
        // the spawned object stays under the pool but is not listed.
        ParticleSystem particle = go.GetComponentInChildren<ParticleSystem>();
        if (particle == null)
        {
            Debug.LogError("Can't find effect component. effect name: " + _effectName);
            return null;
        }

        // Stopped at once so the new instance counts as free until someone plays it.
        particle.Stop();
        _listEffect.Add(particle);

        return particle;
    }

    /// <summary>
    /// 비활성화 상태의 이펙트 반환
    /// </summary>
    /// <returns></returns>
    public ParticleSystem GetInactiveEffect()
    {
        // A linear scan; the first non-playing entry is returned even if its particles were never
        // cleared.
        for (int i = 0; i < _listEffect.Count; i++)
        {
            if (_listEffect[i].isPlaying == false)
            {
                return _listEffect[i];
            }
        }

        return InstantiateEffect();
    }

    /// <summary>
    /// 비활성화 상태면 컷팅한 후 반환
    /// </summary>
    /// <returns></returns>
    public ParticleSystem CutInactiveEffect()
    {
        // A newly created instance is appended at the end of the list, so Count - 1 points to it
        // when it is removed below.
        ParticleSystem particle = null;
        int index = 0;

        for (int i = 0; i < _listEffect.Count; i++)
        {
            if (_listEffect[i].isPlaying == false)
            {
                particle = _listEffect[i];
                index = i;
                break;
            }
        }

        if (particle == null)
        {
            particle = InstantiateEffect();
            index = _listEffect.Count - 1;
        }

        _listEffect.RemoveAt(index);
        return particle;
    }
}
