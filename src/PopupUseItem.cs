/*
 * Shows a single resource in a dialog that can be filled in three ways. PopulateWithInfo offers to
 * use an item, switching to buy-and-use priced in Premium money when the player's Amount is zero
 * or less, and sends the choice to /api/UseItem before closing. PopulateWithInfoForCustomBuy shows
 * a Premium money price and enables UseButton only when the balance covers it, without adding a
 * use handler. PopulateWithCardInfo shows the item with a count of 1 and clears its Amount
 * modifiers when UseButton is pressed. Each one adds a new icon under ItemPosition and an
 * ExitButton listener that closes the popup.
 */
using CCGKit;
using Priririo_Main;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PopupUseItem : Popup
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Message;
    public TextMeshProUGUI buttonText;
    public Transform ItemPosition;
    public RuntimeResource Item;
    public GameObject ItemPrefab;
    public IndicatingBar BuyPrice;
    public TimerUI Timer;
    public Button UseButton;
    public Button ExitButton;


    public void PopulateWithInfo(RuntimeResource item, string message, string buttonText = "")
    {
        Item = item;
        Message.text = message;
        // A null or empty buttonText keeps the label's existing text.
        if (!string.IsNullOrEmpty(buttonText))
        {
            this.buttonText.text = buttonText;
        }
        GameObject itemObj = Instantiate(ItemPrefab, ItemPosition, false);
        RewardIconUI itemIcon = itemObj.GetComponent<RewardIconUI>();
        itemIcon.PopulateWithInfo(Item);

        var data = new UseItemData();
        // A zero or negative Amount means the item must be bought first, so the use label is
        // hidden, the gem price is shown and the request type becomes BUY_AND_USE.
        if (Item.namedStats["Amount"].effectiveValue <= 0 ) 
        {
            this.buttonText.gameObject.SetActive(false);
            // PriceInGems is rounded up, so 2.1 becomes 3.
            var price = Mathf.CeilToInt(Item.PriceInGems);
            BuyPrice.PopulateWithCustomItemPrice(Player.Instance.namedResources["Premium money"], price);
            BuyPrice.gameObject.SetActive(true);
            data.useType = UseItemTypes.BUY_AND_USE;
            itemIcon.SetTextColor(Color.red);
            // With a balance of 3 and a price of 3 the button is enabled; with a balance of 2 it
            // is disabled and the price text turns red.
            bool isEnough = Player.Instance.namedResources["Premium money"].namedStats["Amount"].effectiveValue >= price;
            UseButton.interactable = isEnough;
            if (!isEnough)
            {
                BuyPrice.ProgressText.color = Color.red;
            }
        }
        else
        {
            data.useType = UseItemTypes.USE;
        }
        // data is captured by the click handler below and sent as it is built here.
        data.itemType = Item.type;

        UseButton.onClick.AddListener(() => {

            // Disabled during the request so repeated taps do not resend it; the response handler
            // enables it again and closes the popup.
            UseButton.interactable = false;

            IOManager.Instance.SendNewRequest<EmptyResponse>("/api/UseItem", data, (EmptyResponse response) => {
                UseButton.interactable = true;
                Close();
            }); 

        });

        // Position and scale are reset so the icon sits at ItemPosition's origin at normal size.
        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localScale = new Vector3(1,1,1);

        ExitButton.onClick.AddListener(() => {
            Close();

        });

 
    }

    public void PopulateWithInfoForCustomBuy(string message, int price)
    {
        // Here the shown item is always the player's Premium money resource, which is also the
        // balance compared against price.
        Item = Player.Instance.namedResources["Premium money"];
        Message.text = message;

        GameObject itemObj = Instantiate(ItemPrefab, ItemPosition, false);
        RewardIconUI itemIcon = itemObj.GetComponent<RewardIconUI>();
        itemIcon.PopulateWithInfo(Item);

        buttonText.gameObject.SetActive(false);
        BuyPrice.PopulateWithCustomItemPrice(Player.Instance.namedResources["Premium money"], price);
        BuyPrice.gameObject.SetActive(true);
        // The check uses >=, so a balance equal to the price is enough.
        bool isEnough = Item.namedStats["Amount"].effectiveValue >= price;
        UseButton.interactable = isEnough;
        if (!isEnough)
        {
            itemIcon.SetTextColor(Color.red);
            BuyPrice.ProgressText.color = Color.red;
        }

        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localScale = new Vector3(1, 1, 1);

        ExitButton.onClick.AddListener(() => {
            Close();

        });

    }

    public void PopulateWithCardInfo(RuntimeResource item, string message, string buttonText = "")
    {
        Item = item;
        Message.text = message;
        if (!string.IsNullOrEmpty(buttonText))
        {
            this.buttonText.text = buttonText;
        }

        GameObject itemObj = Instantiate(ItemPrefab, ItemPosition, false);
        RewardIconUI itemIcon = itemObj.GetComponent<RewardIconUI>();
        itemIcon.PopulateWithInfo(item);
        // The icon's text is overwritten with "1" after PopulateWithInfo has set it.
        itemIcon.SetText("1");

        ExitButton.onClick.AddListener(() => {
            Close();

        });
        UseButton.onClick.AddListener(() => {
            // Clears the modifiers of the Amount stat on the icon's resource; this handler neither
            // sends a request nor closes the popup.
            itemIcon.resource.namedStats["Amount"].modifiers.Clear();
        });
   }
}
