/*
 * Sign-up popup with no members beyond those inherited from Popup.
 */
using Priririo_Main;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CCGKit;

public class PopupSignup : Popup
{
 
}
