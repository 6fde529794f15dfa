/*
 * Loading popup that only exposes a text label for its message.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupLoading : Popup
{
    public TextMeshProUGUI text;
}
