using System.Collections.Generic;

namespace CCGKit.Shop
{
    /// <summary>
    /// A special offer, from the shop or from a region. It is bought through the store under
    /// purchaseID, or for PriceInPremium gems when ForPremium is set or there is no purchase ID.
    /// </summary>
    public class RuntimeOfferLot
    {
        public int OfferID;
        public string purchaseID;
        public string name;
        public string Description;
        public string graphicPart;
        public bool ForPremium;
        public int PriceInPremium;
        /// <summary>
        /// Buys left; an infinite offer does not count them.
        /// </summary>
        public int BuyCount;
        public bool IsInfinite;
        public RuntimeTimer Timer;
        public List<RuntimeResource> StaticRewards = new List<RuntimeResource>();
        public List<RuntimeResource> PossibleRewards = new List<RuntimeResource>();

        /// <summary>
        /// Texts are in the configured language; Content and AdditionalContent must be non-null or
        /// the loops throw. The timer id is "Offer timer " plus the ID.
        /// </summary>
        public RuntimeOfferLot(ShopLotStrings data)
        {
            string loc = Player.Instance.config.Localisation;
            OfferID = data.OfferID;
            purchaseID = data.PurchaseID;
            name = data.Name[loc];
            Description = data.Description[loc];
            graphicPart = data.GraphicPart;
            ForPremium = data.ForPremium;
            PriceInPremium = data.PriceInPremium;
            BuyCount = data.BuyCount;
            IsInfinite = data.IsInfinite;
            Timer = new RuntimeTimer(data.RemainingTime, $"Offer timer {OfferID}");

            foreach (var resourceData in data.Content)
            {
                StaticRewards.Add(new RuntimeResource(resourceData));
            }

            foreach (var resourceData in data.AdditionalContent)
            {
                PossibleRewards.Add(new RuntimeResource(resourceData));
            }
        }
    }
}
