/*
 * One daily-reward card. Initialize writes the day and gold labels from _tbRewardData, and
 * SetTransparent dims the claimed badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardUnit : MonoBehaviour
{
    [Header("[For Debug]")]
    public TableDailyReward.Data _tbRewardData;

    [Header("[Settings]")]
    public GameObject imgComplete;

    [SerializeField]
    private Text txtDay;
    [SerializeField]
    private Text coinAmount;
    [SerializeField]
    private Image completeText;
    [SerializeField]
    private Image completeTag;
    private string format = "Day {0}";

    public void Initialize()
    {
        // Instantiated day-seven cards keep "Day7" in their name. The ignoreLayout check makes
        // this a one-time step, so a second Initialize does not shift the card another 50 units
        // down.
        if (gameObject.name.Contains("Day7") && !GetComponent<LayoutElement>().ignoreLayout)
        {
            var layout = GetComponent<LayoutElement>();
            layout.ignoreLayout = true;

            var rt = GetComponent<RectTransform>();
            var pos = rt.localPosition;
            pos.x = rt.localPosition.x;
            pos.y = rt.localPosition.y - 50;
            pos.z = rt.localPosition.z;
            rt.localPosition = pos;
            // Once out of the layout group, the card is sized by hand to 650 by 200.
            rt.sizeDelta = new Vector2(650f, 200f);
        }
            txtDay.text = string.Format(format, _tbRewardData.day);
            coinAmount.text = _tbRewardData.gold.ToString();
            Button btn = GetComponent<Button>();
    }

    public void SetTransparent()
    {
        // Alpha is set on the canvas renderers, so 0.5 halves the opacity of both images.
        completeText.canvasRenderer.SetAlpha(.5f);
        completeTag.canvasRenderer.SetAlpha(.5f);
    }
}
