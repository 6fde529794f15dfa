/*
 * Fills one time-limited offer entry from a Shop.RuntimeOfferLot and starts its purchase. The
 * image, plus a material when one exists, is loaded by the lot's graphicPart from the offers
 * AssetBundle that is already loaded and named in GameController's graphics. The offer timer is
 * then handed to TimerUI.
 */
using CCGKit;
using Shop = CCGKit.Shop;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Priririo_Main;

public class ShopOfferUI : MonoBehaviour
{
    public RoundIconUI BonusCard;
    public Button BuyButton;
    public Shop.RuntimeOfferLot Lot;

    public TextMeshProUGUI Name;
    public TextMeshProUGUI Discount;
    public TextMeshProUGUI GemsAmount;
    public Image LotImage;
    public TextMeshProUGUI Price;
    public TextMeshProUGUI PriceInGems;
    public GameObject Ribbon;
    public TextMeshProUGUI RibbonText;
    public TimerUI TimerUI;

    public void PopulateWithInfo(Shop.RuntimeOfferLot lot, BaseScene scene = null)
    {
        Lot = lot;
        Name.text = Lot.name;

        // SingleOrDefault throws if two loaded bundles share that name. With no match it returns
        // null, and then only the name is filled.
        var bundle = AssetBundle.GetAllLoadedAssetBundles().SingleOrDefault(x => x.name == GameController.Instance.graphics.offersBundle);

        if (bundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return;
        }

        LotImage.sprite = bundle.LoadAsset<Sprite>(Lot.graphicPart);

        var mat = bundle.LoadAsset<Material>(Lot.graphicPart);
        if(mat != null)
        {
            LotImage.material = mat;
        }

        
        TimerUI.PopulateWithInfo(Lot.Timer, false);
    }

    public void OnPurchaseButtonPressed()
    {
        // The null-conditional skips the purchase while the IAP controller is not available.
        Player.Instance.config.iapManager.controller?.InitiatePurchase(Lot.purchaseID);
    }

    void Start() { }

    void Update() { }
}
