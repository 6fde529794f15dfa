/*
 * Player name popup with OK and sign-up buttons and a name label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupPlayerName : Popup
{
    public Button OkButton;
    public Button SignUpButton;
    public TextMeshProUGUI PlayerName;
}
