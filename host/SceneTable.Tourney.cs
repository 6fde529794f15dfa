// The start's scene table: the tournament popup's manager, its results and schedule tabs, and what its rows' prefabs hold.
using System.Collections.Generic;
using CCGKit.GUI;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Tourney()
        {
            var popup = Prefab("_Popups/Tourney",
                new ObjectSpec("Results", typeof(TourneyResults)) { Active = false },
                new ObjectSpec("Schedule", typeof(TourneySchedule)) { Active = false },
                new ObjectSpec("Tabs", typeof(TabController)));
            popup.Root = typeof(Tourney);
            popup.Setup = root =>
            {
                root.AddComponent<TourneyManager>();
                var tourney = root.GetComponent<Tourney>();
                // The standings' series icons are placed by the path Grid/TourneyPlayerN/PlayerSerie.
                tourney.GridParent.name = "Grid";
                Child(tourney.TourneyPlayerPrefab, "PlayerSerie");
                // The army picker of a schedule row shows its first army until another is chosen.
                var row = root.transform.Find("Schedule").GetComponent<TourneySchedule>().TourneySchedulePrefab.AddComponent<TourneyScheduleList>();
                row.SquadSelecter.captionText.text = "1";
                var tabs = root.transform.Find("Tabs").GetComponent<TabController>();
                tabs.ContentTabs = new List<GameObject> { tourney.GridParent.gameObject, root.transform.Find("Results").gameObject, root.transform.Find("Schedule").gameObject };
                tabs.TabsList = new List<GameObject> { LabelledTab(tabs, "Standings"), LabelledTab(tabs, "Results"), LabelledTab(tabs, "Schedule") };
            };
        }
    }
}
