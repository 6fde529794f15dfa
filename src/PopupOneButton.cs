/*
 * Single-button popup holding references to its title, message, button, button label and exit
 * button.
 */
using TMPro;
using UnityEngine;

public class PopupOneButton : Popup
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Message;
    public MenuButton button;
    public TextMeshProUGUI buttonText;
    public GameObject ExitButton;
}
