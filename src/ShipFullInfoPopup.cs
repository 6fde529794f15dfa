/*
 * Holds the UI references that ShipManager.ShowShipFullInfo fills when a ship's details are
 * opened.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShipFullInfoPopup : Popup
{
    public TextMeshProUGUI shipName;
    public Image shipIcon;
    public TextMeshProUGUI shipInfoDescription;
    public TextMeshProUGUI shipHint;
    public Grid requiredCards;
}
