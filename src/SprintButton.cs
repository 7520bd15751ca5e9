/*
 * Exposes a static flag that is true while the sprint button is pressed. It is cleared on Awake
 * and on OnDisable, so it cannot stay true if the button is hidden mid-press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SprintButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static bool isHolding = false;

    public void Awake()
    {
        isHolding = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isHolding = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHolding = false;
    }

    public void OnDisable()
    {
        isHolding = false;
    }
}
