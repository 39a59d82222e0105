using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What a UIScreenAction hands its presses to; the screen that owns the touch area implements it.
/// </summary>
public abstract class ScreenActionProxy : MonoBehaviour
{
    public abstract void onTouchDown(PointerEventData eventData);

    public abstract void onTouchUp(PointerEventData eventData);
}
