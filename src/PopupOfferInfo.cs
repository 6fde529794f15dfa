/*
 * Fills a detail view for one shop offer lot with its name, description, picture and material from
 * the loaded offers asset bundle. It also shows its static and possible rewards, and either a
 * store price or a premium-currency price. The buy button starts a purchase through the IAP
 * manager and subscribes OnOfferBought to its OfferIsBought event. When that event reports this
 * lot's OfferID and the lot is not infinite, the popup closes, and OnDestroy removes the
 * subscription.
 */
using CCGKit;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupOfferInfo : Popup
{
    public TextMeshProUGUI Name;

    public Image Picture;

    public GameObject RewardPrefab;

    public TextMeshProUGUI Description;

    public TextMeshProUGUI StaticRewardsText;

    public Transform StaticRewardsContent;

    public TextMeshProUGUI PossibleRewardsText;

    public Transform PossibleRewardsContent;

    public Button BuyButton;

    public TextMeshProUGUI Price;

    public TextMeshProUGUI PriceInGems;

    public CCGKit.Shop.RuntimeOfferLot Lot;

    public void PopulateWithInfo(CCGKit.Shop.RuntimeOfferLot lot)
    {
        Lot = lot;
        Name.text = Lot.name;
        Description.text = Lot.Description;
        // SingleOrDefault throws if two loaded bundles share the name, and gives null if none
        // does.
        AssetBundle bundle = AssetBundle.GetAllLoadedAssetBundles().SingleOrDefault(x => x.name == GameController.Instance.graphics.offersBundle);

        // Without the bundle the method stops here, so rewards, prices and the buy handler are
        // left unset.
        if (bundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return;
        }

        // Sprite and material are looked up under the same asset name; the material is applied
        // only when the bundle has one.
        Picture.sprite = bundle.LoadAsset<Sprite>(Lot.graphicPart);

        Material material = bundle.LoadAsset<Material>(Lot.graphicPart);
        if (material != null)
        {
            Picture.material = material;
        }

        // An empty reward list hides its header label and skips AddRewards for that section.
        if (Lot.StaticRewards.Count > 0)
        {
            StaticRewardsText.gameObject.SetActive(true);
            StaticRewardsText.gameObject.SetActive(true);
            AddRewards(Lot.StaticRewards, StaticRewardsContent);
        } else
        {
            StaticRewardsText.gameObject.SetActive(false);
            StaticRewardsText.gameObject.SetActive(false);
        }

        if (Lot.PossibleRewards.Count > 0)
        {
            PossibleRewardsText.gameObject.SetActive(true);
            PossibleRewardsText.gameObject.SetActive(true);
            AddRewards(Lot.PossibleRewards, PossibleRewardsContent);
        }
        else
        {
            PossibleRewardsText.gameObject.SetActive(false);
            PossibleRewardsText.gameObject.SetActive(false);
        }


        // The store price is used when the lot has a purchase ID and is not sold for premium;
        // otherwise the premium panel shows PriceInPremium.
        if (!String.IsNullOrEmpty(Lot.purchaseID) && !Lot.ForPremium)
        {
            var product = Player.Instance.config.iapManager.controller.products?.WithID(Lot.purchaseID);
            // If the store has no such product, Price keeps its prior text and the gems panel is
            // left as it was.
            if (product != null)
            {
                Price.text = product.metadata.localizedPriceString;
                PriceInGems.transform.parent.gameObject.SetActive(false);
            }
        } else
        {
            Price.gameObject.SetActive(false);
            PriceInGems.transform.parent.gameObject.SetActive(true);
            PriceInGems.text = Lot.PriceInPremium.ToString();
        }

        BuyButton.onClick.AddListener(() => {
           Player.Instance.config.iapManager.StartShopping(Lot.purchaseID,parentScene, Lot.OfferID, lot.ForPremium);
            Debug.Log("Start Shoping");

           // Subscribed once however often the button is pressed, and taken away in OnDestroy.
           Player.Instance.config.iapManager.OfferIsBought.RemoveListener(OnOfferBought);
           Player.Instance.config.iapManager.OfferIsBought.AddListener(OnOfferBought);
        });
    }

    void OnOfferBought(int offerId)
    {
        // Purchases of other offers are ignored, and infinite lots keep the popup open for further
        // buys.
        if (offerId == Lot.OfferID && !Lot.IsInfinite)
        {
            Close();
        }
    }

    private void OnDestroy()
    {
        Player.Instance.config.iapManager.OfferIsBought.RemoveListener(OnOfferBought);
    }

    public void AddRewards(List<RuntimeResource> rewards, Transform parent)
    {
        // Existing children are destroyed first, so the parent ends with one icon per reward once
        // the frame ends.
        foreach (Transform parentChild in parent)
        {
            Destroy(parentChild.gameObject);
        }

        foreach (RuntimeResource rewardItem in rewards)
        {
            GameObject rewardObj = Instantiate(RewardPrefab, parent, false);
            RewardIconUI reward = rewardObj.GetComponent<RewardIconUI>();
            reward.PopulateWithInfo(rewardItem);
        }
    }

    void Start()
    {

    }

    private void Update()
    {
        
    }
}
