/*
 * Creates the defender set for a level and gives callers access to it. LoadDefenders loads a
 * single prefab named by the level's table row, places one copy at each start position, and loads
 * each one's assets in sequence before setting IsLoaded. StartOperationDefenders starts every
 * loaded defender, and GetClosestDefender returns the nearest one that is in an active state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 골지킴이(Defender) 매니저
/// </summary>
public class DefenderManager : SingletonGameObject<DefenderManager>
{
#region 변수  
    private Transform _transform;

    private List<Defender> _listDefender = new List<Defender>();

    /// <summary>
    /// One defender is created per entry, so this array sets how many defenders there are and where
    /// they stand.
    /// </summary>
    private Vector3[] _startPositions = new Vector3[4]
    {
        new Vector3(-5.25f, 0f, -13.5f),
        new Vector3(-1.75f, 0f, -13.5f),
        new Vector3(1.75f, 0f, -13.5f),
        new Vector3(5.25f, 0f, -13.5f)
    };
#endregion

#region 스태틱
#endregion //스태틱

#region 맴버
#endregion //멤버

    public bool IsLoaded { get; protected set; }

    void Awake()
    {
        _transform = transform;
    }

    public IEnumerator LoadDefenders(int level)
    {
        TableDefender.DataDefender tbData = TableDefender.Instance.GetData(level);

        string path = UtilFunctions.GetResourcesPath("Defenders");
        // The prefab path combines the resources path for "Defenders" with the table row's name; a
        // missing prefab logs an error and stops the coroutine, so IsLoaded stays false.
        GameObject prefab = Resources.Load(path + tbData.name) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("load asset fail : " + tbData.name);
            yield break;
        }

        for (int i = 0; i < _startPositions.Length; i++)
        {
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(_transform);
            go.transform.position = _startPositions[i];

            Defender defender = go.GetComponent<Defender>();
            if (defender == null)
            {
                Debug.LogError("Can't find defender component. defender Level: " + level);
                // Ends the load early; defenders added before this stay in the list, and IsLoaded
                // stays false.
                yield break;
            }

            defender.Init(tbData);
            // Each defender finishes loading before the next is created, and it joins the list
            // only afterwards.
            yield return StartCoroutine(defender.LoadStuffs());

            _listDefender.Add(defender);
        }

        IsLoaded = true;
    }

    /// <summary>
    /// 골지킴이 시작
    /// </summary>
    public void StartOperationDefenders()
    {
        for (int i = 0; i < _listDefender.Count; i++)
        {
            _listDefender[i].StartOperation();
        }
    }

    /// <summary>
    /// 가장 가까운 죽어있지 않은 골지킴이을 찾는다
    /// </summary>
    public Defender GetClosestDefender(Vector3 pos)
    {
        Defender closestDefender = null;
        // Holds the smallest distance found so far. Example: active defenders at distances 4 and 2
        // give 4 first and then 2, so the second is returned; if none is active, null is returned.
        float maxDist = 0;

        for (int i = 0; i < _listDefender.Count; i++)
        {
            if (_listDefender[i].IsActiveState() == false)
            {
                continue;
            }

            float dist = Vector3.Distance(pos, _listDefender[i].GetTransform().position);
            if (closestDefender == null)
            {
                closestDefender = _listDefender[i];
                maxDist = dist;
            }
            else if (maxDist > dist)
            {
                closestDefender = _listDefender[i];
                maxDist = dist;
            }
        }

        return closestDefender;
    }
}
