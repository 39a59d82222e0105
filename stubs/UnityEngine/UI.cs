// Part of the plain stand-in of the Unity engine: uGUI (UnityEngine.UI) with the state the game
// reads and writes. Nothing is drawn. As in Unity, a Graphic's cross-fade tint (selection states,
// a toggle's checkmark fade) goes to its canvasRenderer and leaves Graphic.color alone.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class VertexHelper
{
    public void Clear() { }
}

public abstract class Graphic : UIBehaviour
{
    private Material m_Material;
    [NonSerialized] private Material m_OwnMaterial;
    [NonSerialized] private CanvasRenderer m_CanvasRenderer;

    protected bool useLegacyMeshGeneration { get; set; }

    public virtual Color color { get; set; } = Color.white;

    // The assigned material, else this graphic's own one, made on first read.
    public virtual Material material
    {
        // With no material assigned, each graphic gets its own instance, unlike Unity, which
        // returns one default material shared by all graphics.
        get => m_Material ?? (m_OwnMaterial ??= new Material(Shader.Find("UI/Default")));
        set => m_Material = value;
    }

    public CanvasRenderer canvasRenderer => m_CanvasRenderer ??= new CanvasRenderer();

    // At once; without useAlpha the tint keeps its alpha.
    public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
    {
        if (!useAlpha)
        {
            targetColor.a = canvasRenderer.GetAlpha();
        }
        canvasRenderer.SetColor(targetColor);
    }

    public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);

    protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
}

public abstract class MaskableGraphic : Graphic { }

public class Image : MaskableGraphic
{
    private float m_FillAmount = 1f;

    public Sprite sprite { get; set; }

    public float fillAmount
    {
        get => m_FillAmount;
        set => m_FillAmount = Mathf.Clamp01(value);
    }
}

public class Text : MaskableGraphic
{
    private string m_Text = "";

    public virtual string text
    {
        get => m_Text;
        set => m_Text = value ?? "";
    }
}

[Serializable]
public struct ColorBlock
{
    public Color normalColor;
    public Color highlightedColor;
    public Color pressedColor;
    public Color disabledColor;
    public float colorMultiplier;
    public float fadeDuration;

    public static ColorBlock defaultColorBlock => new ColorBlock
    {
        normalColor = Color.white,
        highlightedColor = new Color(0.96f, 0.96f, 0.96f),
        pressedColor = new Color(0.78f, 0.78f, 0.78f),
        disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f
    };
}

// Pressed while the pointer is down, disabled when not interactable; each change calls
// DoStateTransition, which for ColorTint tints targetGraphic.
public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum Transition
    {
        None,
        ColorTint,
        SpriteSwap,
        Animation
    }

    protected enum SelectionState
    {
        Normal,
        Highlighted,
        Pressed,
        Disabled
    }

    private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
    private bool m_Interactable = true;
    [NonSerialized] private bool m_PointerDown;

    public Transition transition { get; set; } = Transition.ColorTint;
    public Graphic targetGraphic { get; set; }

    public bool interactable
    {
        get => m_Interactable;
        set
        {
            if (m_Interactable != value)
            {
                m_Interactable = value;
                DoStateTransition(currentSelectionState, false);
            }
        }
    }

    public ColorBlock colors
    {
        get => m_Colors;
        set
        {
            m_Colors = value;
            DoStateTransition(currentSelectionState, false);
        }
    }

    public virtual bool IsInteractable() => m_Interactable;

    /// <summary>
    /// Highlighted is never chosen, since no pointer-enter handling exists here, unlike Unity,
    /// where hovering over an interactable selectable highlights it.
    /// </summary>
    protected SelectionState currentSelectionState => !IsInteractable() ? SelectionState.Disabled
        : m_PointerDown ? SelectionState.Pressed : SelectionState.Normal;

    protected override void Awake()
    {
        if (targetGraphic == null)
        {
            targetGraphic = GetComponent<Graphic>();
        }
    }

    protected override void OnEnable()
    {
        m_PointerDown = false;
        DoStateTransition(currentSelectionState, true);
    }

    protected override void OnDisable()
    {
        m_PointerDown = false;
        if (transition == Transition.ColorTint && targetGraphic != null)
        {
            targetGraphic.CrossFadeColor(Color.white, 0f, true, true);
        }
    }

    protected virtual void DoStateTransition(SelectionState state, bool instant)
    {
        if (gameObject.activeInHierarchy && transition == Transition.ColorTint && targetGraphic != null)
        {
            Color tint = state == SelectionState.Highlighted ? m_Colors.highlightedColor
                : state == SelectionState.Pressed ? m_Colors.pressedColor
                : state == SelectionState.Disabled ? m_Colors.disabledColor : m_Colors.normalColor;
            targetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            SetPointer(true);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            SetPointer(false);
        }
    }

    private void SetPointer(bool down)
    {
        m_PointerDown = down;
        DoStateTransition(currentSelectionState, false);
    }
}

public class Button : Selectable, IPointerClickHandler
{
    [Serializable]
    public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

    // Left button only, while active and interactable.
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
        {
            onClick.Invoke();
        }
    }
}

public class Toggle : Selectable, IPointerClickHandler
{
    public enum ToggleTransition
    {
        None,
        Fade
    }

    [Serializable]
    public class ToggleEvent : UnityEvent<bool> { }

    public ToggleTransition toggleTransition = ToggleTransition.Fade;
    public Graphic graphic;
    public ToggleEvent onValueChanged = new ToggleEvent();
    private bool m_IsOn;

    // A new value shows or hides graphic (its canvasRenderer alpha) and invokes onValueChanged.
    public bool isOn
    {
        get => m_IsOn;
        set
        {
            if (m_IsOn != value)
            {
                m_IsOn = value;
                PlayEffect();
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        PlayEffect();
    }

    private void PlayEffect()
    {
        if (graphic != null)
        {
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, toggleTransition == ToggleTransition.None ? 0f : 0.1f, true);
        }
    }

    // Left button only, while active and interactable: flips isOn.
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
        {
            isOn = !isOn;
        }
    }
}

public class InputField : Selectable
{
    [Serializable]
    public class OnChangeEvent : UnityEvent<string> { }

    private string m_Text = "";

    public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

    // A new value invokes onValueChanged.
    public string text
    {
        get => m_Text;
        set
        {
            // The value is stored as given, without the character limit and character validation
            // that Unity's InputField applies when text is set.
            if (m_Text != (value ?? ""))
            {
                m_Text = value ?? "";
                onValueChanged.Invoke(m_Text);
            }
        }
    }
}
