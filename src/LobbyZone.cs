/*
 * Starts LobbyManager's zone entry with this zone's type and exit position when an object tagged
 * LOBBY_PLAYER enters its trigger collider.
 */
using UnityEngine;

public class LobbyZone : MonoBehaviour
{
    private Transform _transform;

    public enum TYPE
    {
        NONE,
        STAGE_SELECT
    }

    [Header("Settings")]
    public TYPE type = TYPE.NONE;
    public Transform enterTr;
    public Transform exitTr;

    void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("LOBBY_PLAYER"))
        {
            StartCoroutine(LobbyManager.Instance.EnterLobbyZone(type, exitTr.position));
        }
    }
}
