using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Reports true on press and false on release, for the left button only, which is also what touches
/// report.
/// </summary>
public class PressButton : Selectable, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Function definition for a button press event.
    /// </summary>
    [Serializable]
    public class ButtonPressEvent : UnityEvent<bool>
    {
    }

    /// <summary>
    /// Keeps listeners that were serialized under the old field name.
    /// </summary>
    [FormerlySerializedAs("onClick")]
    [SerializeField]
    public ButtonPressEvent onPress = new ButtonPressEvent();

    private bool _pressed;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (!IsActive() || !IsInteractable())
            return;

        base.OnPointerDown(eventData);

        _pressed = true;
        UISystemProfilerApi.AddMarker("PressButton.onPress", this);
        onPress.Invoke(true);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        // A press already reported is released even if the button was turned off meanwhile.
        if (!_pressed && (!IsActive() || !IsInteractable()))
            return;

        base.OnPointerUp(eventData);

        _pressed = false;
        UISystemProfilerApi.AddMarker("PressButton.onPress", this);
        onPress.Invoke(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Hidden while held: no pointer up will reach it, so the release is reported here.
        if (_pressed)
        {
            _pressed = false;
            onPress.Invoke(false);
        }
    }
}
