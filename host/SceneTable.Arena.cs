// The start's scene table: the arena's single-arena view with its enemy places, and the tabs of the arena list and of its rewards popup.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The arena's single-arena view is rebuilt from the specs. The view the manager held is
        /// destroyed, the built inactive SingleArena with its three enemy places takes over, and
        /// the arena tab bar and the rewards popup's tab bar each get two labelled tab buttons.
        /// </summary>
        static partial void Arena()
        {
            SceneSpec scene = EngineHost.Scenes["ArenaScene"];
            scene.Objects.AddRange(new[]
            {
                new ObjectSpec("SingleArena", typeof(SingleArenaManager)) { Active = false },
                new ObjectSpec("SingleArena/Enemy1"), new ObjectSpec("SingleArena/Enemy2"), new ObjectSpec("SingleArena/Enemy3"),
            });
            scene.Setup += root =>
            {
                var manager = root.GetComponent<ArenaScene>().ArenasManeger;
                // The manager's previous view is destroyed, and the object found under the scene
                // root replaces it in the manager's reference.
                Object.DestroyImmediate(manager.SingleArena.gameObject);
                Transform single = root.transform.Find("SingleArena");
                manager.SingleArena = single.GetComponent<SingleArenaManager>();
                // The enemy holders go in the order Enemy1, Enemy2, Enemy3.
                manager.SingleArena.EnemyHolders = new[] { "Enemy1", "Enemy2", "Enemy3" }.Select(n => single.Find(n)).ToList();
                manager.TabController.TabsList = new List<GameObject> { LabelledTab(manager.TabController, "Current"), LabelledTab(manager.TabController, "Past") };
            };
            var rewards = Prefab("_Popups/PopupArenaRewards");
            rewards.Root = typeof(PopupArenaRewards);
            rewards.Setup = popup =>
            {
                var tabs = popup.GetComponent<PopupArenaRewards>().Tabs;
                // The tab list follows the order of the titles: Power first, then Position.
                tabs.TabsList = new List<GameObject> { LabelledTab(tabs, "Power"), LabelledTab(tabs, "Position") };
            };
        }

        /// <summary>A tab button of the bar, with its title as label.</summary>
        static GameObject LabelledTab(Component bar, string title)
        {
            // The tab is a child of the bar named by its title, with a Button and a Label child
            // holding the title as TMP text. show therefore prints the title and marks the tab
            // [click].
            GameObject tab = Child(bar.gameObject, title);
            tab.AddComponent<Button>();
            Child(tab, "Label").AddComponent<TextMeshProUGUI>().text = title;
            return tab;
        }
    }
}
