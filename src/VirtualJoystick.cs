/*
 * Turns touches on a UI image into a direction on the XZ plane with a length of at most 1. It
 * moves the child knob image to match and resets both when the touch ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IPointerDownHandler , IDragHandler, IPointerUpHandler
{

    private Image bgImg;
    private Image joystickImg;

    public Vector3 InputDirection { set; get; }

	// Use this for initialization
    void Start ()
    {
        bgImg = GetComponent<Image>();
        // The knob must be the first child and must carry an Image.
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        InputDirection = Vector3.zero;
	}

    /// <summary>
    /// Dragging.
    /// </summary>
    /// <param name="ped">Ped.</param>
    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg.rectTransform, ped.position, ped.pressEventCamera, out pos))
        {
            pos.x = (pos.x / bgImg.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImg.rectTransform.sizeDelta.y);

            // Maps the fraction to -1..1 for a pivot of 0 or 1: with pivot 0 and width 300, a
            // touch at local x 225 gives 0.75, then 0.5.
            float x = (bgImg.rectTransform.pivot.x == 1f) ? pos.x * 2 + 1 : pos.x * 2 - 1;
            float z = (bgImg.rectTransform.pivot.y == 1f) ? pos.y * 2 + 1 : pos.y * 2 - 1;

            InputDirection = new Vector3(x, 0, z);
     
            // Drags past the rim are normalized, so a corner gives length 1 rather than about
            // 1.41.
            InputDirection = (InputDirection.magnitude > 1) ? InputDirection.normalized : InputDirection;

            // Screen y becomes z; the knob moves at most a third of the background size, for
            // example 100 units for a background 300 wide.
            joystickImg.rectTransform.anchoredPosition = new Vector3(InputDirection.x * (bgImg.rectTransform.sizeDelta.x / 3), InputDirection.z * (bgImg.rectTransform.sizeDelta.y / 3));
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        // A press sets the direction at once, before any drag.
        OnDrag(ped);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        InputDirection = Vector3.zero;
        joystickImg.rectTransform.anchoredPosition = Vector3.zero;
    }

}
