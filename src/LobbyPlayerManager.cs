/*
 * Builds and keeps the lobby character instances. LoadPlayer instantiates a prefab from the
 * Players resources path as a child of this object at the given location, makes its Rigidbody
 * kinematic, lets it load its assets, deactivates it and registers it by ID. Hide and Show toggle
 * this object, which hides or shows all registered characters at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyPlayerManager : SingletonGameObject<LobbyPlayerManager>
{
    private Transform _transform;
    #region Variables
    public LobbyPlayer _currPlayer = null;
    private Dictionary<int, LobbyPlayer> _dic = new Dictionary<int, LobbyPlayer>();
    #endregion

    public bool IsLoading { get; protected set; }

    #region UnityCycle
    void Awake()
    {
        _transform = transform;
        IsLoading = false;
    }
    #endregion

    /// <summary>
    /// The prefab must carry a LobbyPlayer and a Rigidbody. A missing prefab or LobbyPlayer is
    /// logged and nothing is registered. _dic.Add throws on a duplicate ID, and _currPlayer ends up
    /// as the last player loaded.
    /// </summary>
    public IEnumerator LoadPlayer(int id, string assetName, Transform playerLocation)
    {
        IsLoading = true;
        string path = UtilFunctions.GetResourcesPath("Players");
        GameObject prefab = Resources.Load(path + assetName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName);
            yield break;
        }

        GameObject go = Instantiate(prefab) as GameObject;

        LobbyPlayer player = go.GetComponent<LobbyPlayer>();
        if (player == null)
        {
            Debug.LogError("Can't find Player component: " + assetName);
            yield break;
        }
        go.transform.SetParent(_transform);
        player.transform.position = playerLocation.position;
        player.transform.rotation = playerLocation.rotation;

        Rigidbody rid = go.GetComponent<Rigidbody>();
        rid.isKinematic = true;

        yield return StartCoroutine(player.LoadStuffs());
        player.FinishOperation();

        _dic.Add(id, player);

        _currPlayer = _dic[id];

        IsLoading = false;
    }

    /// <summary>
    /// 플레이어가 가진 플레이어 리턴
    /// </summary>
    public LobbyPlayer GetPlayer(int playerID)
    {
        // Returns null when the ID was never loaded.
        foreach (KeyValuePair<int, LobbyPlayer> item in _dic)
        {
            if (item.Key == playerID)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 플레이어를 구매시
    /// </summary>
    public void BuyPlyer(int playerID)
    {
        foreach (KeyValuePair<int, LobbyPlayer> item in _dic)
        {
            if (item.Key == playerID)
            {
                item.Value.BuyPlayer();
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
