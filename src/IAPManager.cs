using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace CCGKit.Shop
{
    /// <summary>
    /// Buys shop lots and offers. A lot for gems is bought from the game server with the player's
    /// gems; any other goes through the store, and a purchase the store confirms is sent to the game
    /// server with its receipt. OfferIsBought fires with the offer ID once the server has given the
    /// lot (0 for a gem pack).
    /// </summary>
    public class IAPManager : IStoreListener
    {
        /// <summary>
        /// Null until the store has initialised.
        /// </summary>
        public IStoreController controller;

        public UnityEvent<int> OfferIsBought = new UnityEvent<int>();

        // The purchase the store is working on: the offer and the scene that asked for it.
        private int shoppingOfferID;
        private BaseScene shoppingScene;

        /// <summary>
        /// Asks the store for the products; it answers on a later frame.
        /// </summary>
        public IAPManager(List<string> productIDs)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in productIDs)
            {
                builder.AddProduct(id, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Offers for gems (forPremium, or without a purchase ID) go straight to the server; the rest
        /// start a store purchase.
        /// </summary>
        public void StartShopping(string purchaseID, BaseScene scene, int offerID, bool forPremium = false)
        {
            if (forPremium || String.IsNullOrEmpty(purchaseID))
            {
                BuyFromServer(purchaseID, offerID, new StoreReceiptData());
                return;
            }

            if (controller == null)
            {
                ShowFailure(scene, "The store is not available now. Please try again later.");
                return;
            }

            shoppingOfferID = offerID;
            shoppingScene = scene;
            controller.InitiatePurchase(purchaseID);
        }

        /// <summary>
        /// The purchase stays pending in the store until the server has taken its receipt.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            StoreReceiptData receipt = IOManager.Instance.LoadJSONString<StoreReceiptData>(product.receipt);

            BuyFromServer(product.definition.id, shoppingOfferID, receipt, () => controller.ConfirmPendingPurchase(product));
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
            ShowFailure(shoppingScene, "The purchase has failed (" + failureReason + ").");
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            Debug.Log("Store is initialised");
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Store initialisation failed: " + error);
        }

        /// <summary>
        /// The server spends the gems or takes the receipt and gives the lot; a refusal is shown to
        /// the player by IOManager from the answer's Error.
        /// </summary>
        private void BuyFromServer(string purchaseID, int offerID, StoreReceiptData receipt, Action onBought = null)
        {
            BuySomethingRequest request = new BuySomethingRequest();
            request.purchaseID = purchaseID;
            request.offerID = offerID;
            request.receipt = receipt;

            IOManager.Instance.SendNewRequest<EmptyResponse>("api/BuySomething", request, response =>
            {
                if (!bool.Parse(response.Success))
                {
                    return;
                }
                onBought?.Invoke();
                OfferIsBought.Invoke(offerID);
            });
        }

        private void ShowFailure(BaseScene scene, string message)
        {
            scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
            {
                popup.Message.text = message;
                popup.buttonText.text = "OK";
                popup.button.onClickEvent.RemoveAllListeners();
                popup.button.onClickEvent.AddListener(() =>
                {
                    popup.Close();
                });
            });
        }
    }
}
