using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit.GUI
{
    /// <summary>
    /// An item icon with a count the player picks with plus and minus, from 1 up to the amount
    /// held.
    /// </summary>
    public class ItemWithCounter : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI AmountText;
        public Button PlusButton;
        public Button MinusButton;

        [HideInInspector]
        public Stat currentAmount;

        public void PopulateData(RuntimeResource resource)
        {
            var icon = resource.type == "Card"
                ? GameController.Instance.graphics.GetCardIcon(resource.graphicPartName)
                : GameController.Instance.graphics.GetItemIconUI(resource.graphicPartName);
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;

            // The picked count is the base value; the held amount is its maximum.
            currentAmount = new Stat(1, 1, resource.namedStats["Amount"].effectiveValue, false);
            AmountText.text = currentAmount.effectiveValue.ToString();
            currentAmount.onValueChanged += (oldValue, newValue) => AmountText.text = newValue.ToString();

            PlusButton.onClick.AddListener(() =>
            {
                if (currentAmount.baseValue < currentAmount.maxValue)
                {
                    currentAmount.baseValue++;
                }
            });
            MinusButton.onClick.AddListener(() =>
            {
                if (currentAmount.baseValue > currentAmount.minValue)
                {
                    currentAmount.baseValue--;
                }
            });
        }
    }
}
