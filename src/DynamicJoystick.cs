/*
 * A floating on-screen joystick. A press moves the pad under the touch and shows it, and dragging
 * turns the touch into a direction stored in the static inputVT. Release or disable hides the pad
 * again. Awake precomputes the placement offset and starts both images transparent, and
 * OnPointerDown reuses OnDrag so the first frame of a press already sets input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DynamicJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {
    private RectTransform rectTransform;

    public Image backGroundImage;
    public Image joystickImage;

    /// <summary>
    /// Shared by all instances; holds x and y in the range −1 to 1, with a length of at most 1.
    /// </summary>
    public static Vector2 inputVT;
    
    private Vector2 offset;
    
    public void Awake() {
        rectTransform = GetComponent<RectTransform>();

        Vector2 screenObject = new Vector2(-rectTransform.rect.width / 2, -rectTransform.rect.height / 2);

        RectTransform backgroundRect = backGroundImage.GetComponent<RectTransform>();

        Vector2 half = new Vector2(backgroundRect.rect.width / 2, backgroundRect.rect.height / 2);

        backGroundImage.color = new Color(backGroundImage.color.r, backGroundImage.color.g, backGroundImage.color.b, 0);
        joystickImage.color = new Color(joystickImage.color.r, joystickImage.color.g, joystickImage.color.b, 0);

        // For a 1000×600 area and a 200×200 pad, this gives (−500, −300) + (100, 100) = (−400,
        // −200), which OnPointerDown subtracts from the touch point.
        offset =  screenObject + half;
    }

    public void OnDrag(PointerEventData eventData) {
        Vector2 position;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backGroundImage.rectTransform, eventData.position, eventData.pressEventCamera, out position)) {
            // Dividing by size and then mapping with 2x−1 expects the local origin at the pad's
            // lower-left corner. For example, a 100-wide pad touched at x 75 gives 0.75 and an
            // input of 0.5.
            position.x = position.x / backGroundImage.rectTransform.sizeDelta.x;
            position.y = position.y / backGroundImage.rectTransform.sizeDelta.y;

            inputVT = new Vector3(position.x * 2 - 1, position.y * 2 - 1);
            // Lengths up to 1.01 pass unchanged; a corner touch such as (1, 1) is cut to unit
            // length.
            inputVT = (inputVT.magnitude > 1.01) ? inputVT.normalized : inputVT;

            // The knob travels a third of the pad size per unit of input.
            joystickImage.rectTransform.anchoredPosition = new Vector2(inputVT.x * (backGroundImage.rectTransform.sizeDelta.x / 3), inputVT.y * (backGroundImage.rectTransform.sizeDelta.y / 3));
        }
    }
    
    public void OnPointerDown(PointerEventData eventData) {
       
        backGroundImage.rectTransform.anchoredPosition = MousePosOnRect(eventData.position) - offset;
        
        OnDrag(eventData);
        backGroundImage.color = new Color(backGroundImage.color.r, backGroundImage.color.g, backGroundImage.color.b, 0.2f);
        joystickImage.color = new Color(joystickImage.color.r, joystickImage.color.g, joystickImage.color.b, 1f);
    }

    public void OnPointerUp(PointerEventData eventData) {

        joystickImage.rectTransform.anchoredPosition = Vector2.zero;
        backGroundImage.color = new Color(backGroundImage.color.r, backGroundImage.color.g, backGroundImage.color.b, 0);
        joystickImage.color = new Color(joystickImage.color.r, joystickImage.color.g, joystickImage.color.b, 0);
    }

    public void OnEnable()
    {
        // Requires GameControl.player to be set before this component is enabled.
        SetColor(GameControl.player.GetPikeColor());
    }

    public void OnDisable() {
        // Zeroes the shared input so no direction from this stick persists while it is disabled.
        inputVT = Vector2.zero;
        joystickImage.rectTransform.anchoredPosition = Vector2.zero;
        backGroundImage.color = new Color(backGroundImage.color.r, backGroundImage.color.g, backGroundImage.color.b, 0);
        joystickImage.color = new Color(joystickImage.color.r, joystickImage.color.g, joystickImage.color.b, 0);
    }

    private Vector2 MousePosOnRect(Vector3 pos) {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, pos, GetComponentInParent<Canvas>().worldCamera, out Vector2 MyPos );
        return MyPos;
    }

    public void SetColor(Color c)
    {
        // Alpha is 0, so the new colour stays hidden until the next press sets alpha to 1.
        joystickImage.color = new Color(c.r , c.g, c.b, 0);
    }

}
