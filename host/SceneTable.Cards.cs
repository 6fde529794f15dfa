// The start's scene table: the card popup's tabs, the barracks upgrade tab's objects and the card library's holders.
using System.Linq;
using CCGKit.GUI;
using Priririo_Main.Scripts.GUI;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        /// <summary>The card popup's tabs (Info, combos, upgrade, merge), the barracks upgrade tab's feeder slots, card holder and counter, and the library's card holders.</summary>
        static partial void Cards()
        {
            // Info, Combos, Upgrade and Merge sit under Tabs, with CostPanel inside Merge; every
            // tab except Info starts inactive.
            SceneSpec cardInfo = Prefab("_Popups/PopUpCardInfo", new ObjectSpec("Tabs/Info"), new ObjectSpec("Tabs/Combos") { Active = false },
                new ObjectSpec("Tabs/Upgrade", typeof(UpgradeCard)) { Active = false }, new ObjectSpec("Tabs/Merge", typeof(MergingManager)) { Active = false },
                new ObjectSpec("Tabs/Merge/CostPanel"));
            cardInfo.Root = typeof(PopupFullCardInfo);
            cardInfo.Setup = go =>
            {
                var popup = go.GetComponent<PopupFullCardInfo>();
                Transform tabs = go.transform.Find("Tabs");
                // The objects the popup already pointed to are destroyed, including the
                // parentPopup object of the ability slot prefab's ComboSlotUI, before its
                // references move to the built tabs.
                foreach (GameObject blank in new[] { popup.Info, popup.Upgrade.gameObject, popup.Merge.gameObject, popup.AbilitySlotPrefab.GetComponent<ComboSlotUI>().parentPopup.gameObject })
                    Object.DestroyImmediate(blank);
                popup.Info = tabs.Find("Info").gameObject;
                popup.Upgrade = tabs.Find("Upgrade").GetComponent<UpgradeCard>();
                popup.Merge = tabs.Find("Merge").GetComponent<MergingManager>();
                // worldPositionStays false keeps the moved objects' local layout under their new
                // parents.
                popup.Merge.Cost.transform.SetParent(tabs.Find("Merge/CostPanel"), false);
                popup.AbilityInfoContent.transform.SetParent(tabs.Find("Combos"), false);
                // The slot prefab and the feed prefab are moved out to the scene root, so they
                // stop being children of the popup.
                popup.AbilitySlotPrefab.transform.SetParent(null);
                popup.Upgrade.FeedPrefab.GetComponent<IndicatingBar>().redIfExceed = true;
                popup.Upgrade.FeedPrefab.transform.SetParent(null);
                // The content tabs are the children of Tabs in the order they sit there.
                popup.tabController.ContentTabs = tabs.Cast<Transform>().Select(tab => tab.gameObject).ToList();
            };
            // The same spec is registered a second time under "_Popups/PopupCardInfo", with a
            // differently cased "Popup", so either name finds it.
            EngineHost.Prefabs["_Popups/PopupCardInfo"] = cardInfo;

            EngineHost.Scenes["BarracksScene"].Objects.AddRange(new[]
            {
                new ObjectSpec("Upgrade/Slots/Slot1", typeof(SlotContainer)), new ObjectSpec("Upgrade/Slots/Slot2", typeof(SlotContainer)),
                new ObjectSpec("Upgrade/Slots/Slot3", typeof(SlotContainer)), new ObjectSpec("Upgrade/CardHolder"),
                new ObjectSpec("Upgrade/Counter")
                {
                    Setup = counter =>
                    {
                        // The Counter's setup reaches the upgrade tab through its parent and uses
                        // the CardHolder and Slots siblings created by the specs above.
                        Transform tab = counter.transform.parent;
                        var upgrade = tab.GetComponent<UpgradeManager>();
                        Object.DestroyImmediate(upgrade.CardPosition);
                        upgrade.CardPosition = tab.Find("CardHolder").gameObject;
                        // Slots come from the children of Slots in the order they sit there:
                        // Slot1, Slot2, Slot3 as listed.
                        upgrade.Slots = tab.Find("Slots").Cast<Transform>().Select(slot => slot.gameObject).ToList();
                        // The plus and minus buttons and the amount move under Counter while
                        // keeping their local layout.
                        foreach (Component part in new Component[] { upgrade.PlusButton.transform, upgrade.MinusButton.transform, upgrade.Amount })
                            part.transform.SetParent(counter.transform, false);
                    }
                },
            });

            SceneSpec gallery = EngineHost.Scenes["Gallery"];
            for (int i = 1; i <= 6; i++) gallery.Objects.Add(new ObjectSpec("Holders/Holder" + i));
            // CardHolders becomes the six Holder children of Holders, in order.
            gallery.Setup = root => root.GetComponent<CardLibraryScene>().CardHolders = root.transform.Find("Holders").Cast<Transform>().ToList();
        }
    }
}
