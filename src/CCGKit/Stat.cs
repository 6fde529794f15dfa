using System;
using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Int value with a range and modifiers; effectiveValue is baseValue plus every modifier, kept
    /// within minValue and maxValue (only minValue when mayExceed is set).
    /// </summary>
    public class Stat
    {
        public string name;
        public int statId;
        public int minValue;
        public int maxValue;
        public bool mayExceed;
        public List<Modifier> modifiers = new List<Modifier>();

        /// <summary>
        /// Old and new effectiveValue; fires on every baseValue set and every AddModifier. The old
        /// value is the one last reported, so min/max or modifiers changed directly show up at the
        /// next of these calls.
        /// </summary>
        public Action<int, int> onValueChanged;

        private int _baseValue;
        private int reportedValue;

        public int baseValue
        {
            get
            {
                return _baseValue;
            }
            set
            {
                _baseValue = value;
                ValueChanged();
            }
        }

        public int effectiveValue
        {
            get
            {
                int value = _baseValue;
                foreach (Modifier modifier in modifiers)
                {
                    value += modifier.value;
                }

                if (value > maxValue && !mayExceed)
                {
                    value = maxValue;
                }

                if (value < minValue)
                {
                    value = minValue;
                }

                return value;
            }
        }

        /// <summary>
        /// Range 0..int.MaxValue; isChostomizableByModifiers lets modifiers carry the value past
        /// maxValue.
        /// </summary>
        public Stat(bool isChostomizableByModifiers)
        {
            minValue = 0;
            maxValue = int.MaxValue;
            mayExceed = isChostomizableByModifiers;
        }

        public Stat(IncomingStat stat)
        {
            name = stat.type;
            minValue = stat.minValue;
            maxValue = stat.maxValue;
            baseValue = stat.baseValue;
        }

        public Stat(int baseValue, int minValue, int maxValue, bool isChostomizableByModifiers)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            mayExceed = isChostomizableByModifiers;
            this.baseValue = baseValue;
        }

        public void AddModifier(Modifier modifier)
        {
            modifiers.Add(modifier);
            ValueChanged();
        }

        private void ValueChanged()
        {
            int oldValue = reportedValue;
            reportedValue = effectiveValue;
            if (onValueChanged != null)
            {
                onValueChanged.Invoke(oldValue, reportedValue);
            }
        }
    }
}
