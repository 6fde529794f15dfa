using System.Collections;
using System.Collections.Generic;
using CCGKit.Shop;
using FullSerializer;
using UnityEngine;

namespace CCGKit
{
    /// <summary>
    /// The game's configuration: settings shipped with the game (Resources/GameSettings), the
    /// static lists fetched from the game server, and what the login answer carries.
    /// </summary>
    public class GameConfiguration
    {
        public string Platform;
        public string Localisation;
        public int maxSizeOfSquad;
        public int ImprovementCardCostModifier;

        public string MainAssetBundlesLink;
        public string ChatServerIP;
        public int ChatServerPort;
        public string DefaultChatChanel;
        public List<string> ChatChannels = new List<string>();

        public List<CardType> cardTypes = new List<CardType>();
        public List<ResourceStatic> resouceTypes = new List<ResourceStatic>();
        public List<TeamAbility> teamAbilities = new List<TeamAbility>();
        public List<AchievementData> AchievmentsFullList = new List<AchievementData>();
        public ExpToLevel ExpToLevelDictionary;
        public List<RuntimeSummon> summonTypes = new List<RuntimeSummon>();

        /// <summary>
        /// The store's product IDs, shipped with the game.
        /// </summary>
        public List<string> inAppsList = new List<string>();
        public List<RuntimeShopLot> GemsLots = new List<RuntimeShopLot>();
        public List<RuntimeOfferLot> SpecialOffersLots = new List<RuntimeOfferLot>();
        public IAPManager iapManager;

        /// <summary>
        /// Coroutines that fetch the static lists; a scene runs them as its scene data.
        /// </summary>
        public List<IEnumerator> staticDataGetters = new List<IEnumerator>();

        /// <summary>
        /// Starts from the settings shipped with the game; the store is asked for their products.
        /// </summary>
        public GameConfiguration()
        {
            object self = this;
            TextAsset settings = Resources.Load<TextAsset>("GameSettings");
            new fsSerializer().TryDeserialize(fsJsonParser.Parse(settings.text), typeof(GameConfiguration), ref self).AssertSuccessWithoutWarnings();
            iapManager = new IAPManager(inAppsList);
        }

        /// <summary>
        /// Sets up fresh getters of the static data.
        /// </summary>
        public void LoadGameConfigurationAtRuntime()
        {
            staticDataGetters = new List<IEnumerator>
            {
                IOManager.Instance.SendGetRequest<CardTypesStatic>("static/CardTypes", data => cardTypes = data._cardTypes),
                IOManager.Instance.SendGetRequest<ResourcesTypesStatic>("static/ResourceTypes", data => resouceTypes = data._Resourceses),
                IOManager.Instance.SendGetRequest<TeamAbillitiesStatic>("static/TeamAbilities", data => teamAbilities = data._teamAbilities),
                IOManager.Instance.SendGetRequest<ExpToLevelStatic>("static/ExpToLevel", data => ExpToLevelDictionary = data._expToLevel),
                IOManager.Instance.SendGetRequest<List<AchievementData>>("static/Achievements", data => AchievmentsFullList = data),
                IOManager.Instance.SendGetRequest<BundlesStatic>("static/Bundles", data => MainAssetBundlesLink = data.AssetBundleLink)
            };
        }

        /// <summary>
        /// A lot with the same purchase ID is replaced, so a shop fetched again lists it once.
        /// </summary>
        public void AddGemsLot(ShopLotStrings lot)
        {
            GemsLots.RemoveAll(x => x.purchaseID == lot.PurchaseID);
            GemsLots.Add(new RuntimeShopLot(lot));
        }

        public void AddOfferLot(ShopLotStrings lot)
        {
            SpecialOffersLots.Add(new RuntimeOfferLot(lot));
        }

        public void SetDefaultChatChannel(string channel)
        {
            DefaultChatChanel = channel;
            PlayerPrefs.SetString("DefaultChatChannel", channel);
            PlayerPrefs.Save();
        }
    }
}
