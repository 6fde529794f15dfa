/*
 * Fills one shop lot entry from a Shop.RuntimeShopLot. The name and two free-form strings go to
 * labels, and the picture is loaded from Resources under GUI/ShopIcons/. When the lot grants a
 * bonus card, its icon is shown with a button that opens a PopupFullCardInfo for that card through
 * the enclosing Popup's scene. Without a bonus, the card icon is hidden.
 */
using CCGKit;
using Shop = CCGKit.Shop;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopLotUI : MonoBehaviour
{
    public RoundIconUI BonusCard;
    public Button BuyButton;
    public Shop.RuntimeShopLot Lot;

    public TextMeshProUGUI Name;
    public TextMeshProUGUI Discount;
    public TextMeshProUGUI GemsAmount;
    public Image LotImage;
    public TextMeshProUGUI Price;
    public GameObject Ribbon;
    public TextMeshProUGUI RibbonText;

    public void PopulateWithInfo(Shop.RuntimeShopLot lot, BaseScene scene = null)
    {
        Lot = lot;
        Name.text = Lot.name;
        // additionalString1 feeds the gems label and additionalString feeds the discount label.
        GemsAmount.text = Lot.additionalString1;
        Discount.text = Lot.additionalString;


        // Resources.Load returns null when no sprite exists at that path, which leaves the Image
        // without a sprite.
        LotImage.sprite = Resources.Load<Sprite>("GUI/ShopIcons/" + Lot.graphicPart);

        if (lot.bonusForPurchase != null)
        {
            // Item1 is the sprite and Item2 the material, and both are applied to the bonus card
            // icon.
            var imageData = GameController.Instance.graphics.GetCardIcon(Lot.bonusForPurchase.graphicPartName);
            BonusCard.icon.sprite = imageData.Item1;
            BonusCard.icon.material = imageData.Item2;

            // The card's Button is added on the first call only, and its listener replaced on each.
            Button bonusButton = BonusCard.GetComponent<Button>();
            if (bonusButton == null)
            {
                bonusButton = BonusCard.gameObject.AddComponent<Button>();
            }
            bonusButton.onClick.RemoveAllListeners();
            bonusButton.onClick.AddListener(() =>
            {
                // The parent Popup is looked up at click time, so the entry must be nested under a
                // Popup by then, and with none the click does nothing.
                var parentPopup = this.GetComponentInParent<Popup>();

                if (parentPopup != null)
                {
                    parentPopup.parentScene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", (popup) =>
                    {
                        // A new RuntimeCard is built from the lot's bonus data on each click.
                        popup.PopulateWithCardInfo(new RuntimeCard(lot.bonusForPurchase));

                    }, true);
                }
            });
        }
        else
        {
            BonusCard.gameObject.SetActive(false);
        }
    }

    public void OnPurchaseButtonPressed()
    {
    }

    void Start() { }

    void Update() { }
}
