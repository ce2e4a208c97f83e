/*
 * A button for one stage: Setup labels it with the stage ID and wires its click to enter that
 * stage, and SetData enables it only when a non-null StageDataManager record exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStageButton : MonoBehaviour
{
    [SerializeField, Header("For Debug")]
    public TableStage.DataStage _tbData;
    [Header("Settings")]
    public Text txtStage = null;

    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    public void Setup(TableStage.DataStage tbData)
    {
        _tbData = tbData;
        txtStage.text = tbData.id.ToString();

        // Buttons are reused across episodes, so old handlers are removed before the new one is
        // added.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate
        {
            Singleton<StageSelectScene>.Instance.OnClickEnterStage(tbData.id);
            return;
        });
    }

    public void SetData(StageDataManager.Data data)
    {
        if (data != null)
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }
    }
}
