/*
 * A fixed on-screen joystick whose knob is the first child of the background image. Dragging fills
 * the static inputVT with a direction of length at most 1 and moves the knob; release recentres
 * the knob, and disabling clears the input. It keeps its own inputVT, separate from
 * DynamicJoystick's.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoyStick : MonoBehaviour, IPointerDownHandler , IPointerUpHandler, IDragHandler
{
    private Image backGroundImage;
    private Image joystickImage;

    public bool isStatic;

    public static Vector2 inputVT;

    void Awake()
    {
        backGroundImage = GetComponent<Image>();
        joystickImage = transform.GetChild(0).GetComponent<Image>();

        joystickImage.rectTransform.anchoredPosition = Vector2.zero;

    }

    public virtual void OnPointerDown(PointerEventData ped) {
        // The background fades to alpha 0 while held and returns to 1 on release, the reverse of
        // DynamicJoystick.
        backGroundImage.color = new Color(backGroundImage.color.r, backGroundImage.color.g, backGroundImage.color.b, 0f);
        OnDrag(ped);
    }
    public virtual void OnPointerUp(PointerEventData ped) {
        backGroundImage.color = new Color(backGroundImage.color.r, backGroundImage.color.g, backGroundImage.color.b, 1f);

        joystickImage.rectTransform.anchoredPosition = Vector2.zero;
    }
    public virtual void OnDrag(PointerEventData ped) {
        Vector2 position;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backGroundImage.rectTransform, ped.position, ped.pressEventCamera, out position)) {
            // Same mapping as DynamicJoystick.OnDrag: local position divided by size, then 2x−1,
            // so the local origin must be at the lower-left corner.
            position.x = position.x / backGroundImage.rectTransform.sizeDelta.x;
            position.y = position.y / backGroundImage.rectTransform.sizeDelta.y;

            inputVT = new Vector3(position.x * 2 - 1, position.y * 2 - 1);
            inputVT = (inputVT.magnitude > 1.01) ? inputVT.normalized : inputVT;

            joystickImage.rectTransform.anchoredPosition = new Vector2(inputVT.x * (backGroundImage.rectTransform.sizeDelta.x / 3), inputVT.y * (backGroundImage.rectTransform.sizeDelta.y / 3));
        }
    }

    public void OnEnable()
    {
        // Needs GameControl.player; the knob takes the pike colour including its alpha.
        SetColor(GameControl.player.GetPikeColor());
    }

    public void OnDisable()
    {
        inputVT = Vector2.zero;
        joystickImage.rectTransform.anchoredPosition = Vector2.zero;
    }

    public void SetColor(Color c)
    {
        joystickImage.color = c;
    }
}
