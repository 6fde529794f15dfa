// The start's scene table: the shop's tab buttons, the offer popup's gem price holder.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneTable
    {
        /// <summary>
        /// PopupShop's TabController holds the buttons of its two tabs, gems and offers;
        /// PopupOfferInfo's gem price sits in a holder that a store price hides.
        /// </summary>
        static partial void Shop()
        {
            SceneSpec shop = Prefab("_Popups/PopupShop");
            shop.Root = typeof(PopupShop);
            shop.Setup = root =>
            {
                var tabs = root.GetComponent<PopupShop>().Tabs;
                tabs.TabsList = new[] { "Gems", "Offers" }.Select(name => Child(tabs.gameObject, name)).ToList();
                tabs.TabsList.ForEach(tab => tab.AddComponent<Button>());
            };
            Prefab("_Popups/PopupOfferInfo", new ObjectSpec("GemsPrice")
            {
                Setup = holder => holder.transform.parent.GetComponent<PopupOfferInfo>().PriceInGems.transform.SetParent(holder.transform, false)
            }).Root = typeof(PopupOfferInfo);
        }
    }
}
