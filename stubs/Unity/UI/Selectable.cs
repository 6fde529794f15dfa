// Stand-in of Unity's UI: Selectable and Button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        Image targetImage;

        public bool interactable { get; set; } = true;
        /// <summary>The Image it tints; as the editor sets it up, the Image on its own object.</summary>
        public Image image
        {
            get { return targetImage != null ? targetImage : targetImage = GetComponent<Image>(); }
            set { targetImage = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        readonly ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } }
    }
}
