using UnityEngine;

namespace CCGKit.GUI
{
    /// <summary>
    /// A card slot of a squad or of the upgrade feeders. The owner activates only the first empty
    /// slot: its Button shows, and while it is active the slot counts as selected, so a card the
    /// player picks goes into the squad.
    /// </summary>
    public class SlotContainer : MonoBehaviour
    {
        /// <summary>
        /// Index of the slot in its row; drag moves report it.
        /// </summary>
        public int position;
        public GameObject Button;
        public bool isSelected;

        public void ActivateSlot(bool active)
        {
            isSelected = active;
            Button.SetActive(active);
        }
    }
}
