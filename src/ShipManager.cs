/*
 * Drives one ship entry in the PopupShip grid. InitiateShip writes the region texts from the
 * server into the entry's TextMeshPro labels and keeps the info description in a private field.
 * ShowShipFullInfo then spawns a ShipFullInfoPopup and copies the shown name and that stored
 * description into it, so InitiateShip must run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShipManager : MonoBehaviour
{
    public GameObject shipPrice;
    public GameObject shipIcon;
    public GameObject shipName;
    public GameObject shipDescription;
    public GameObject wanderingBoss;
    public GameObject prizeCard;
    public GameObject ShipInfoPopup;
    public RectTransform ShipPrefabScreen;
    private string shipInfoDesc;
    public void ShowShipFullInfo()
    {

        // The popup is parented to the grid's own parent rather than the grid, because this entry
        // sits directly under GridParent.
        GameObject shipInfoPopup = Instantiate(ShipInfoPopup, transform.parent.parent, false);
        shipInfoPopup.GetComponent<ShipFullInfoPopup>().shipName.text
             = shipName.GetComponent<TextMeshProUGUI>().text;
        
        shipInfoPopup.GetComponent<ShipFullInfoPopup>().shipInfoDescription.text
            = shipInfoDesc; 
        shipInfoPopup.GetComponent<ShipFullInfoPopup>().shipHint.text = "Ololo azazaaza hahaha";
    }
    public void InitiateShip(string shipPrice
        , string shipInfoDescription
        , string shipName
        , string shipDescription
    , string wanderingBoss
      , string prizeCard)
    {
        shipInfoDesc = shipInfoDescription;
        this.shipPrice.GetComponent<TextMeshProUGUI>().text = shipPrice;
        this.shipName.GetComponent<TextMeshProUGUI>().text = shipName;
        this.shipDescription.GetComponent<TextMeshProUGUI>().text = shipDescription;
        this.wanderingBoss.GetComponent<TextMeshProUGUI>().text = wanderingBoss;
        this.prizeCard.GetComponent<TextMeshProUGUI>().text = prizeCard;
    }

}
