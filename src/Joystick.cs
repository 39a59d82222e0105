/*
 * Virtual joystick on a UI rect. A press places the base (stick) at the touch point clamped into
 * stickPosRange, and the knob (stickCenter) at the touch, kept within stickCenterRange of the
 * base. Drags move only the knob and report its offset divided by that range, so the reported
 * length is at most 1. Release puts both back at stickSrcPos. TouchStateEvent fires true on the
 * first drag after a release, not on the press, and false on every release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void TouchDelegate(Vector2 delta);
public delegate void TouchStateDelegate(bool touchDown);

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public event TouchDelegate TouchEvent;
    public event TouchStateDelegate TouchStateEvent;
    public Transform stick;
    public Transform stickCenter;

    public Vector3 stickSrcPos = new Vector3(143, 134);
    /// <summary>
    /// Read as x min, x max, y min, y max for the base position.
    /// </summary>
    public Vector4 stickPosRange = new Vector4(105, 283, 92, 326);
    public float stickCenterRange = 55f;
    private float stickCenterRangeSqr;

    private bool touchState = false;

    private void Awake()
    {
        // Computed only here; both distance checks use this cached square.
        stickCenterRangeSqr = (stickCenterRange * stickCenterRange);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out localPos);

        Vector2 dropedStickPos = Vector2.zero;
        dropedStickPos.x = Mathf.Clamp(localPos.x, stickPosRange.x, stickPosRange.y);
        dropedStickPos.y = Mathf.Clamp(localPos.y, stickPosRange.z, stickPosRange.w);

        stick.localPosition = dropedStickPos;
        if (dropedStickPos == localPos)
        {
            stickCenter.localPosition = dropedStickPos;
        }
        else
        {
            Vector2 stickVec = localPos - dropedStickPos;
            if (stickVec.sqrMagnitude < stickCenterRangeSqr)
            {
                stickCenter.localPosition = localPos;
            }
            else
            {
                // Example: a touch at (20, 134) clamps the base to (105, 134), giving the vector
                // (-85, 0), which is beyond 55, so the knob sits at (50, 134).
                stickCenter.localPosition = dropedStickPos + stickVec.normalized * stickCenterRange;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        stick.localPosition = stickSrcPos;
        stickCenter.localPosition = stickSrcPos;

        touchState = false;
        if (TouchStateEvent != null)
        {
            TouchStateEvent(touchState);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out localPos);

        Vector2 dropedStickPos = (Vector2)stick.localPosition;
        Vector2 stickVec = localPos - dropedStickPos;
        if (stickVec.sqrMagnitude < stickCenterRangeSqr)
        {
            stickCenter.localPosition = localPos;
        }
        else
        {
            stickCenter.localPosition = dropedStickPos + stickVec.normalized * stickCenterRange;
        }

        if (!touchState)
        {
            touchState = true;
            if (TouchStateEvent != null)
            {
                TouchStateEvent(touchState);
            }
        }

        // Example: a knob 55 to the right of the base gives (1, 0); the z part of the positions is
        // dropped.
        Vector2 result = (Vector2)(stickCenter.localPosition - stick.localPosition) / stickCenterRange;
        if (TouchEvent != null)
        {
            TouchEvent(result);
        }
    }

}
