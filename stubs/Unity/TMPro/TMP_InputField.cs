// Stand-in of TextMeshPro: TMP_InputField (its text and events; nothing is drawn).
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string value = "";
        readonly OnChangeEvent changed = new OnChangeEvent();
        readonly SubmitEvent endEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get { return changed; } }
        public SubmitEvent onEndEdit { get { return endEdit; } }
        /// <summary>The text component that shows what was typed.</summary>
        public TMP_Text textComponent { get; set; }

        /// <summary>Setting the text fires onValueChanged when it changes, as in the engine.</summary>
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (v == this.value) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                changed.Invoke(v);
            }
        }

        /// <summary>What a player typing into the field and leaving it does: sets the text (onValueChanged), then onEndEdit.</summary>
        public void Type(string typed)
        {
            text = typed;
            endEdit.Invoke(value);
        }
    }
}
