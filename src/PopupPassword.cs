/*
 * Password popup exposing an input field and a confirm button.
 */
using CCGKit;
using TMPro;
using UnityEngine;

public class PopupPassword : Popup
{
    public TMP_InputField inputField;
    public MenuButton button;
}
