/*
 * Shows one episode's image and name; SetInfo also copies the episode's table data and unlock flag
 * into serialized fields so they can be checked in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEpisodeFrame : MonoBehaviour
{
    [SerializeField, Header("For Debug")]
    private TableEpisode.Data _tbData;
    [SerializeField]
    private bool _unlocked;
    [Header("Settings")]
    public Image imgEpisode = null;
    public Text txtEpisodeName = null;

    public void SetInfo(UIEpisodePannel.EpisodeInfo info)
    {
        _tbData = info.tbData;
        _unlocked = info.unlocked;

        imgEpisode.sprite = info.sprite;
        txtEpisodeName.text = info.tbData.name;
    }
}
