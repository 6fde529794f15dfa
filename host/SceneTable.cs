// The start's scene table: each scene the game loads, its root script, and the few objects that a scene or popup holds and no field of its scripts names.
using System;
using System.Collections.Generic;
using CCGKit;
using UnityEngine;

namespace Host
{
    public static class SceneTable
    {
        public static void Register()
        {
            Scene("Loading", typeof(LoadingScene));
            Scene("Comics", typeof(ComicsScene));
            Scene("City", typeof(CityScene), Hud("HUD/Level", "LEVEL"), Hud("HUD/Endurance", "ENDURANCE"), Hud("HUD/Fatigue", "FATIGUE"),
                Hud("HUD/Money", "Money", true), Hud("HUD/Gems", "Premium money", true));
            Scene("WorldsScene", typeof(WorldsScene));
            Scene("SearchScene", typeof(SearchScene));
            Scene("Battle", typeof(BattleScene));
            Scene("BarracksScene", typeof(BarracksScene));
            Scene("SummonScene", typeof(SummoneScene));
            Scene("ActivitiesScene", typeof(ActivitiesScene));
            Scene("ArenaScene", typeof(ArenaScene));
            Scene("Gallery", typeof(CardLibraryScene));
            Scene("TestScene", typeof(TestScene));
        }

        static SceneSpec Scene(string name, Type root, params ObjectSpec[] objects)
        {
            var spec = new SceneSpec { Root = root, Objects = new List<ObjectSpec>(objects) };
            EngineHost.Scenes[name] = spec;
            return spec;
        }

        /// <summary>A HUD counter of one of the player's stats, or of a resource's amount.</summary>
        static ObjectSpec Hud(string path, string source, bool resource = false)
        {
            return new ObjectSpec(path, typeof(PlayerStatUI))
            {
                Setup = go =>
                {
                    var ui = go.GetComponent<PlayerStatUI>();
                    ui.SourceName = source;
                    ui.haveLinkedStat = !resource;
                    ui.haveLinkedResource = resource;
                    ui.showMaxValue = !resource && source != "LEVEL";
                }
            };
        }

        static SceneSpec Prefab(string path, params ObjectSpec[] objects)
        {
            var spec = new SceneSpec { Objects = new List<ObjectSpec>(objects) };
            EngineHost.Prefabs[path] = spec;
            return spec;
        }
    }
}
