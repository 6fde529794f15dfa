namespace CCGKit.Shop
{
    /// <summary>
    /// A gem lot of the shop, sold through the store under purchaseID. Texts are in the configured
    /// language, which each of the lot's dictionaries must have or the lookup throws.
    /// </summary>
    public class RuntimeShopLot
    {
        public string purchaseID;
        public string name;
        public string additionalString;
        public string additionalString1;
        public string graphicPart;
        /// <summary>
        /// The card shown as the purchase's bonus; null when the lot shows no card or its type is
        /// not in the config.
        /// </summary>
        public RuntimeResource bonusForPurchase;

        public RuntimeShopLot(ShopLotStrings data)
        {
            string loc = Player.Instance.config.Localisation;
            purchaseID = data.PurchaseID;
            name = data.Name[loc];
            additionalString = data.AdditionalString[loc];
            additionalString1 = data.AdditionalString1[loc];
            graphicPart = data.GraphicPart;

            var cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == data.ShowedCardTypeID);
            if (cardType != null)
            {
                bonusForPurchase = new RuntimeResource(cardType, 1);
            }
        }
    }
}
