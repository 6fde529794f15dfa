using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CCGKit.Priririo_Main.Scripts.GUI
{
    /// <summary>
    /// A row of numbered buttons of which one is marked active. A click only runs the button's
    /// event; the owner marks the button it settles on. The active button and locked buttons
    /// cannot be pressed.
    /// </summary>
    public class SwitchBar : MonoBehaviour
    {
        public GameObject ButtonPrefab;
        public List<Button> buttons = new List<Button>();

        private List<Button> lockedButtons = new List<Button>();

        public void ClearBar()
        {
            foreach (Button button in buttons)
            {
                Destroy(button.gameObject);
            }
            buttons.Clear();
            lockedButtons.Clear();
        }

        public void AddButton(string label, bool locked, UnityEvent onClick)
        {
            GameObject buttonObject = Instantiate(ButtonPrefab, transform, false);
            buttonObject.GetComponentInChildren<TextMeshProUGUI>().text = label;
            Button button = buttonObject.GetComponent<Button>();
            button.interactable = !locked;
            button.onClick.AddListener(onClick.Invoke);
            if (locked)
            {
                lockedButtons.Add(button);
            }
            buttons.Add(button);
        }

        public void SetActiveIndex(int index)
        {
            SetActive(buttons[index]);
        }

        public void SetActive(Button button)
        {
            foreach (Button other in buttons)
            {
                other.interactable = other != button && !lockedButtons.Contains(other);
            }
        }
    }
}
