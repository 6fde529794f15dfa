// The start's scene table: the barracks' tabs and the army tab's squad holders, slots, drop-off area and squad panel.
using System.Collections.Generic;
using System.Linq;
using CCGKit;
using CCGKit.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The barracks: each tab's script on its own object, handed to the TabController on TabsBar
        /// (the scene's Stash is the stash tab); the army tab's squad holders, squad slots (with their
        /// buttons), drop-off area and squad panel prefab; a camera for drags.
        /// </summary>
        static partial void Army()
        {
            var objects = new List<ObjectSpec>
            {
                new ObjectSpec("Main Camera", typeof(Camera)),
                new ObjectSpec("Army", typeof(ArmyManager)) { Setup = ArmyTab },
                new ObjectSpec("Reserve", typeof(ReserveUI)) { Active = false },
                new ObjectSpec("Stash", typeof(StashManager)) { Active = false },
                new ObjectSpec("Upgrade", typeof(UpgradeManager)) { Active = false },
                new ObjectSpec("TabsBar", typeof(TabController))
                {
                    Active = false,
                    Setup = bar =>
                    {
                        Transform root = bar.transform.parent;
                        var barracks = root.GetComponent<BarracksScene>();
                        Object.DestroyImmediate(barracks.TabsBar);
                        Object.DestroyImmediate(barracks.Stash);
                        barracks.TabsBar = bar;
                        barracks.Stash = root.Find("Stash").gameObject;
                        bar.GetComponent<TabController>().ContentTabs = new[] { "Army", "Reserve", "Stash", "Upgrade" }.Select(n => root.Find(n).gameObject).ToList();
                    }
                },
                new ObjectSpec("Army/DropOff", typeof(DropOffHandler)),
            };
            for (int i = 1; i <= 3; i++) objects.Add(new ObjectSpec("Army/Squad" + i, typeof(DropAndSwithHandler)));
            for (int i = 1; i <= 5; i++) objects.Add(new ObjectSpec("Army/Slot" + i + "/Button", typeof(Button)));
            EngineHost.Scenes["BarracksScene"].Objects.AddRange(objects);
        }

        static void ArmyTab(GameObject go)
        {
            var army = go.GetComponent<ArmyManager>();
            army.Squads = Enumerable.Range(1, 3).Select(i => go.transform.Find("Squad" + i).gameObject).ToList();
            army.Squads.ForEach(s => s.transform.SetParent(army.Overview.transform, false));
            army.saveSlots = Enumerable.Range(1, 5).Select(i =>
            {
                GameObject slot = go.transform.Find("Slot" + i).gameObject;
                slot.transform.SetParent(army.EditSquad.transform, false);
                slot.AddComponent<DropAndSwithHandler>();
                var container = slot.AddComponent<SlotContainer>();
                container.Button = slot.transform.Find("Button").gameObject;
                return container;
            }).ToList();
            go.transform.Find("DropOff").SetParent(army.EditSquad.transform, false);

            army.SquadPanelPrefab.GetComponent<SquadDragHandler>();
            SquadPanel(army.SquadPanelPrefab);
        }

        /// <summary>A squad panel prefab (the barracks' and PopupVS's army view): out of the object it was filled under, with its card slots.</summary>
        static void SquadPanel(GameObject panel)
        {
            panel.transform.SetParent(null);
            panel.GetComponent<ArmySquadUI>().slots = Enumerable.Range(1, 5).Select(i => Child(panel, "Slot" + i)).ToList();
        }
    }
}
