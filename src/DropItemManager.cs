/*
 * Owns a pool of drop items kept under this object. LoadItems makes one instance per drop table
 * row, loads its sounds, and leaves it inactive; GetInactiveItem reuses an inactive item with a
 * matching ID or creates a new one. DropItem rolls a count and then, for each item, rolls against
 * the drop table's percentage bands and starts the chosen item at the drop position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 드랍 아이템 매니저
/// </summary>
public class DropItemManager : SingletonGameObject<DropItemManager>
{
    #region 변수  
    private Transform _transform;

    /// <summary>
    /// Every instance ever created, active or not; an inactive object means the item is free.
    /// </summary>
    private List<DropItem> _listItem = new List<DropItem>();
    #endregion //변수

    #region 스태틱
    #endregion //스태틱

    #region 맴버
    #endregion //멤버

    #region 프로퍼티
    public bool IsLoaded { get; protected set; }
    #endregion //프로퍼티

    void Awake()
    {
        _transform = transform;
        IsLoaded = false;
    }

    /// <summary>
    /// 아이템 로드
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadItems()
    {
        // Cleared at the start so callers can wait for this load to finish.
        IsLoaded = false;

        for (int i = 0; i < TableDropItem.Instance.listData.Count; i++)
        {
            DropItem item = InstantiateItem(TableDropItem.Instance.listData[i].id);
            if (item == null)
            {
                continue;
            }

            // Activated for the load because LoadStuffs starts coroutines on the item itself, and
            // that needs an active object.
            item.gameObject.SetActive(true);
            yield return StartCoroutine(item.LoadStuffs());
            item.gameObject.SetActive(false);
        }

        IsLoaded = true;
    }

    /// <summary>
    /// 해당 아이템 생성
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public DropItem InstantiateItem(int id)
    {
        // Looks up the table row, loads the prefab by its name, and initializes the item before
        // adding it to the pool.
        string path = UtilFunctions.GetResourcesPath("DropItems");
        TableDropItem.Data tbData = TableDropItem.Instance.GetDataByID(id);

        GameObject prefab = Resources.Load(path + tbData.name) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("load asset fail : " + tbData.name);
            return null;
        }

        GameObject go = Instantiate(prefab);
        go.transform.SetParent(_transform);

        DropItem item = go.GetComponent<DropItem>();

        if (item == null)
        {
            Debug.LogError("Can't find item component : " + tbData.name);
            return null;
        }

        item.Init(tbData);
        // New items start inactive, so GetInactiveItem can hand them out.
        go.SetActive(false);

        _listItem.Add(item);

        return item;
    }

    /// <summary>
    /// 비활성 상태의 해당 아이템 반환
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public DropItem GetInactiveItem(int id)
    {
        // Returns the first free item with the ID; if none is free the pool grows by one.
        for (int i = 0; i < _listItem.Count; i++)
        {
            if (_listItem[i].gameObject.activeSelf == false && _listItem[i].ID == id)
            {
                return _listItem[i];
            }
        }

        // new
        return InstantiateItem(id);
    }

    /// <summary>
    /// 아이템을 드랍한다 
    /// </summary>
    public void DropItem(int dropMinCount, int dropMaxCount, int dropID, int level, Vector3 dropPos)
    {
        // Random.Range with integers excludes the maximum, hence the +1; min 1 and max 3 yields 1,
        // 2 or 3.
        int dropItemCount = Random.Range(dropMinCount, dropMaxCount+1);

        if (dropItemCount > 0)
        {
            TableDrop.Data dropData = TableDrop.Instance.GetDataByID(dropID);
            for (int i = 0; i < dropItemCount; i++)
            {
                int randomValue = Random.Range(0, 100);
                int rangeMin = 0;
                int rangeMax = 0;
                int dropIndex = -1;

                // 확률 체크
                for (int j = 0; j < dropData.probabilities.Length; j++)
                {
                    // Probabilities are percentage widths laid end to end. Example: {30, 50, 20}
                    // with a roll of 45 misses [0,30) and hits [30,80), giving index 1; if the
                    // widths add up to less than 100, a high roll matches nothing and nothing
                    // drops.
                    rangeMax = rangeMin + dropData.probabilities[j];
                    if (rangeMin <= randomValue && randomValue < rangeMax)
                    {
                        dropIndex = j;
                        break;
                    }
                    rangeMin = rangeMax;
                }

                // 드랍 아이템 드랍!!!
                if (dropIndex >= 0)
                {
                    // The same index picks the item ID from dropItemIDs, so the two arrays are
                    // paired by position.
                    int dropItemID = dropData.dropItemIDs[dropIndex];
                    DropItem item = SingletonGameObject<DropItemManager>.Instance.GetInactiveItem(dropItemID);
                    item.StartOperation(level, dropPos);
                }
            }
        }
    }
}
