// Stand-in of Unity's UI: Dropdown (options, the chosen value shown in its caption, and its event).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        /// <summary>The Text showing the chosen option (wired in the editor).</summary>
        public Text captionText;

        int current;
        readonly List<OptionData> optionList = new List<OptionData>();
        readonly DropdownEvent changed = new DropdownEvent();

        public List<OptionData> options { get { return optionList; } }
        public DropdownEvent onValueChanged { get { return changed; } }

        /// <summary>Setting a new index (clamped to the options) shows that option in the caption and fires onValueChanged.</summary>
        public int value
        {
            get { return current; }
            set
            {
                if (optionList.Count == 0) return;
                int v = Math.Clamp(value, 0, optionList.Count - 1);
                if (v == current) return;
                current = v;
                if (captionText != null) captionText.text = optionList[v].text;
                changed.Invoke(v);
            }
        }
    }
}
