/*
 * Passes pointer down and up events on this UI element to actProxy; with no proxy set, the events
 * are dropped. Both handlers are virtual so subclasses can extend them.
 */
using UnityEngine.EventSystems;

public class UIScreenAction : UIBehaviour, IPointerDownHandler, IPointerUpHandler {

    public ScreenActionProxy actProxy;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if(null != actProxy)
        {
            actProxy.onTouchDown(eventData);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (null != actProxy)
        {
            actProxy.onTouchUp(eventData);
        }
    }

}
