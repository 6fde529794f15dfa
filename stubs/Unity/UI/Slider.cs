// Stand-in of Unity's UI: Slider (a value kept between its bounds, and its event).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float current, min, max = 1f;
        readonly SliderEvent changed = new SliderEvent();
        public SliderEvent onValueChanged { get { return changed; } }

        /// <summary>Clamped between minValue and maxValue; a change fires onValueChanged.</summary>
        public float value { get { return current; } set { Set(value); } }
        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (v == current) return;
            current = v;
            changed.Invoke(v);
        }
    }
}
