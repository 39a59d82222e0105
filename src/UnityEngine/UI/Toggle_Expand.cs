/*
 * Toggle that also tints the graphics in relativeGraphic with its colour states, shows or hides
 * its background according to isOn, lets toggleCheck veto a click, and can hand interactivity to a
 * child toggle. isOnChange applies the on/off look. Start calls it directly, then registers it on
 * onValueChanged for later changes.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Toggle_Expand")]
    [RequireComponent(typeof(RectTransform))]
    public class Toggle_Expand : Toggle
    {
        public CheckAction<bool> toggleCheck;

        public List<Graphic> relativeGraphic = new List<Graphic>();
        public Toggle childToggle;
        public bool hideTargetWhenOn;
        public bool hideObjType;
        public bool transDefaultNone = true;
        public bool maskOnEnableCallValueChange;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Runs on every enable, so listeners resync with the current value. On the first
            // enable, Start has not yet added isOnChange, so only other listeners see this call.
            if (!maskOnEnableCallValueChange)
            {
                onValueChanged.Invoke(this.isOn);
            }
        }

        protected override void Start()
        {
            if (null != targetGraphic)
            {
                targetGraphic.enabled = true;
                isOnChange(isOn);
            }

            if (transDefaultNone)
            {
                // With None, the check graphic switches without a fade.
                toggleTransition = Toggle.ToggleTransition.None;
            }
            base.Start();
            onValueChanged.AddListener(isOnChange);
        }

        protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            Color newColor;

            switch (state)
            {
                case Selectable.SelectionState.Normal:
                    newColor = this.colors.normalColor;
                    break;
                case Selectable.SelectionState.Highlighted:
                    newColor = this.colors.highlightedColor;
                    break;
                case Selectable.SelectionState.Pressed:
                    newColor = this.colors.pressedColor;
                    break;
                case Selectable.SelectionState.Disabled:
                    newColor = this.colors.disabledColor;
                    break;
                default:
                    newColor = Color.black;
                    break;
            }

            if (gameObject.activeInHierarchy)
            {
                // Relative graphics are tinted only for the ColorTint transition, and only while
                // the object is active in the hierarchy.
                switch (this.transition)
                {
                    case Selectable.Transition.ColorTint:
                        StartRelativeColorTween(newColor * this.colors.colorMultiplier, instant);
                        break;
                }
            }
        }

        private void StartRelativeColorTween(Color targetColor, bool instant)
        {
            if (null == relativeGraphic)
                return;

            for (int i = 0, imax = relativeGraphic.Count; i < imax; i++)
            {
                var targetgraphic = relativeGraphic[i];
                if (null != targetgraphic)
                {
                    // instant uses a duration of 0; the fade ignores time scale and includes
                    // alpha.
                    targetgraphic.CrossFadeColor(targetColor, instant ? 0f : this.colors.fadeDuration, true, true);
                }
            }
        }

        private void isOnChange(bool state)
        {
            setChildToggle(state);

            if (null == targetGraphic)
                return;

            // With hideObjType, the background stays shown unless it should hide when on, and the
            // check graphic is shown only when on. Otherwise only the background alpha changes: 0
            // when on with hideTargetWhenOn, else 1.
            if (hideObjType)
            {
                bool tb = true;
                if (hideTargetWhenOn)
                {
                    tb = !state;
                }
                targetGraphic.gameObject.SetActive(tb);
                graphic.gameObject.SetActive(state);
            }
            else
            {
                Color tc = targetGraphic.color;
                if (hideTargetWhenOn)
                {
                    tc.a = state ? 0f : 1f;
                }
                else
                {
                    tc.a = 1f;
                }
                targetGraphic.color = tc;
            }
        }


        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (!this.IsActive() || !this.IsInteractable())
                return;

            if (null != toggleCheck)
            {
                // toggleCheck receives the value the toggle would change to; a false result
                // cancels the click.
                if (!toggleCheck(!isOn))
                {
                    return;
                }
            }

            base.OnPointerClick(eventData);
        }

        private void setChildToggle(bool state)
        {
            if (childToggle == null)
                return;

            // While on, the child becomes usable and this toggle is locked, so the user cannot
            // click it off; turning it off reverses both.
            childToggle.interactable = state;
            this.interactable = !state;
        }

    }
}
