/*
 * Extends the one-button popup with a second button, its label and a content object.
 */
using TMPro;
using UnityEngine;

public class PopupTwoButtons : PopupOneButton
{
    public MenuButton button2;
    public TextMeshProUGUI button2Text;
    public GameObject content;
}
