// Stand-ins for Unity's UI (UnityEngine.UI, UnityEngine.Events, RectTransform, Sprite and Canvas; Unity's engine is absent):
// nothing is drawn; texts, images and selectables keep their state, and the host presses buttons and toggles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    /// <summary>The root of shown UI: a UI element outside every canvas is neither drawn nor clicked.</summary>
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        // A copy made by Instantiate calls the copies of the listeners' targets, as Unity's persistent calls do.
        internal UnityEventBase Copy(Func<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = new List<Delegate>();
            foreach (var call in calls)
            {
                var target = map(call.Target);
                copy.calls.Add(target == call.Target ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public struct Navigation
    {
        public enum Mode { None, Explicit }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Navigation navigation { get; set; }

        /// <summary>A click or submit on the selectable, as the event system passes it on (not Unity API).</summary>
        public void Press()
        {
            if (interactable && isActiveAndEnabled) OnPress();
        }

        internal virtual void OnPress() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        internal override void OnPress() { onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        internal override void OnPress() { isOn = !isOn; }
    }
}
