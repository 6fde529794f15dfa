// Stand-in of Unity's UI: Toggle (isOn and its event).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool on = true;
        readonly ToggleEvent changed = new ToggleEvent();
        public ToggleEvent onValueChanged { get { return changed; } }

        /// <summary>Setting it to a new value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                changed.Invoke(value);
            }
        }
    }
}
