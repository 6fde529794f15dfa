/*
 * Runs the shop view and its purchase flow. On Start it shows a loading popup and requests
 * /api/ShowShop, then stores the returned gem lots and special offers in the player config. It
 * wires the two tabs to the gem and offer views, shows offers first and closes the loading popup.
 * Both views clear Content and build one lot object per stored lot, taking prices from the IAP
 * store when a purchase ID matches a product. Offer lots open PopupOfferInfo, and AfterBuy,
 * subscribed to OfferIsBought, counts down a lot's BuyCount and reruns Start when it runs out.
 */
using CCGKit;
using CCGKit.Shop;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupShop : Popup
{
    public GameObject GemsLotPrefab;

    public GameObject OfferLotPrefab;

    public CCGKit.GUI.TabController Tabs;

    public Transform Content;

    public Sprite GreenButton;
    public Sprite EmptyButton;

    private void Awake()
    {
        
    }

    void Start()
    {

        parentScene.OpenPopup<PopupLoading>("PopupLoading", popup =>
        {

            IOManager.Instance.SendNewRequest<ShowShopResponce>("/api/ShowShop", new SimpleData(), (ShowShopResponce response) =>
            {

                // Success arrives as a string; bool.Parse accepts "true" or "false" in any letter
                // case and throws on anything else.
                if (!bool.Parse(response.Success))
                {
                    Close();
                    return;
                }

                foreach (ShopLotStrings gemLot in response.Premiums)
                {
                    Player.Instance.config.AddGemsLot(gemLot);
                }
                // SpecialOffersLots is cleared before the new offers are added; the gem lots list
                // is not cleared here.
                Player.Instance.config.SpecialOffersLots.Clear();
                foreach (ShopLotStrings shopLot in response.SpecialOffers)
                {
                    Player.Instance.config.AddOfferLot(shopLot);
                }


                var gemShopEvent = new UnityEvent();
                gemShopEvent.AddListener(PopulateWithGemsShopInfo);
                // Tab 0 rebuilds the gem view and tab 1 the offer view, so TabsList needs at least
                // two entries.
                Tabs.SetSimpleClickEvent(Tabs.TabsList[0], gemShopEvent);

                var offersShopEvent = new UnityEvent();
                offersShopEvent.AddListener(PopulateWithOffersInfo);
                Tabs.SetSimpleClickEvent(Tabs.TabsList[1], offersShopEvent);

                // The offers view is the one shown first.
                PopulateWithOffersInfo();
                popup.Close();
            });
        }, true);
    }

   
    public void PopulateWithGemsShopInfo()
    {
        ClearScrollView();
        foreach (var lot in Player.Instance.config.GemsLots)
        {
           ShopLotUI lotInst = Instantiate(GemsLotPrefab, Content, false).GetComponent<ShopLotUI>();

            if (lotInst != null)
            {
                lotInst.PopulateWithInfo(lot);
            }

            if (Player.Instance.config.iapManager != null)
            {
                Debug.Log("Store Controller is not NULL");

                // Each null-conditional step turns a missing controller, product list or product
                // into null, which shows "Not Found"; a product without metadata shows "N/A".
                var product = Player.Instance.config.iapManager.controller?.products?.WithID(lot.purchaseID);
                if (product != null)
                {
                    lotInst.Price.text = product.metadata?.localizedPriceString ?? "N/A";
                }
                else
                {
                    lotInst.Price.text = "Not Found";
                }

                lotInst.BuyButton.onClick.AddListener(() =>
                {
                    // Gem purchases pass 0 as the offer ID.
                    Player.Instance.config.iapManager.StartShopping(lot.purchaseID,parentScene, 0);
                    Debug.Log($"Start Shoping = " + lot.purchaseID);
                });
            }

        }
    }

    public void PopulateWithOffersInfo()
    {
        ClearScrollView();
        foreach (var lot in Player.Instance.config.SpecialOffersLots)
        {
            GameObject lotObj = Instantiate(OfferLotPrefab, Content, false);
           ShopOfferUI lotInst = lotObj.GetComponent<ShopOfferUI>();

            if (lotInst != null)
            {
                lotInst.PopulateWithInfo(lot);

                // Three pricing cases: a purchase ID with an IAP manager shows the store price or
                // "N/A"; no purchase ID with PriceInPremium above zero shows the gems panel;
                // anything else shows "Not Found".
                if (Player.Instance.config.iapManager != null && !String.IsNullOrEmpty(lot.purchaseID))
                {

                    if (Player.Instance.config.iapManager.controller != null)
                    {
                        Debug.Log("Store Controller is not NULL");

                    }
                    else
                    {
                        Debug.Log("Store Controller is NULL");
                    }
                        var product = Player.Instance.config.iapManager.controller?.products?.WithID(lot.purchaseID);
                        lotInst.Price.text = product?.metadata?.localizedPriceString ?? "N/A";
                }  else if (String.IsNullOrEmpty(lot.purchaseID) && lot.PriceInPremium > 0) {
                    lotInst.Price.gameObject.SetActive(false);
                    lotInst.PriceInGems.transform.parent.gameObject.SetActive(true);
                    lotInst.PriceInGems.text = lot.PriceInPremium.ToString();
                } else {
                    lotInst.Price.text = "Not Found";
                }

                // Buying goes through the offer details popup rather than buying directly.
                // AfterBuy is subscribed when that popup opens, once, however often it opens.
                lotInst.BuyButton.onClick.AddListener(() =>
                {
                    parentScene.OpenPopup<PopupOfferInfo>("PopupOfferInfo", popup => {
                        popup.PopulateWithInfo(lotInst.Lot);
                        Player.Instance.config.iapManager.OfferIsBought.RemoveListener(AfterBuy);
                        Player.Instance.config.iapManager.OfferIsBought.AddListener(AfterBuy);
                    }, true);
                });
            }

        }
    }

    public void AfterBuy(int lotID)
    {
        // Unknown offer IDs and infinite lots are ignored.
        var boughtLot = Player.Instance.config.SpecialOffersLots.Find(x => x.OfferID == lotID);
        if (boughtLot == null || boughtLot.IsInfinite)
        {
            return;
        }

        // A lot with BuyCount 1 drops to 0 and triggers a full reload; with BuyCount 3 it drops to
        // 2 and the view stays as it is.
        boughtLot.BuyCount--;
        if (boughtLot.BuyCount < 1)
        {
            // Calling Start again reopens the loading popup, fetches the shop again and rebuilds
            // the offers view.
            Start();
        }
    }

    public void ClearScrollView()
    {
        foreach (Transform child in Content)
        {
            Destroy(child.gameObject);
        }
    }

    public void OnCloseButtonClick()
    {
        Close();
    }


    private void OnDestroy()
    {
        // Matches the AddListener in the offer buy handler, so a destroyed shop is no longer
        // called on later purchases.
        Player.Instance.config.iapManager.OfferIsBought.RemoveListener(AfterBuy);
    }
}
