// The start's scene table: each scene the game loads, its root script, and the few objects that a scene or popup holds and no field of its scripts names.
using System;
using System.Collections.Generic;
using CCGKit;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        public static void Register()
        {
            Scene("Loading", typeof(LoadingScene));
            Scene("Comics", typeof(ComicsScene));
            Scene("City", typeof(CityScene));
            Scene("WorldsScene", typeof(WorldsScene));
            Scene("SearchScene", typeof(SearchScene));
            Scene("Battle", typeof(BattleScene));
            Scene("BarracksScene", typeof(BarracksScene));
            Scene("SummonScene", typeof(SummoneScene));
            Scene("ActivitiesScene", typeof(ActivitiesScene));
            Scene("ArenaScene", typeof(ArenaScene));
            Scene("Gallery", typeof(CardLibraryScene));
            Scene("TestScene", typeof(TestScene));

            // An icon at 0 drops out into a container outside it; with none it stays where it is, rather than move under a blank of its own.
            EngineHost.Unset.Add(typeof(RewardIconUI).GetField("DropOutContainer"));

            City(); NewPlayer(); Battles(); Army(); Cards(); Summon(); Ships(); Arena(); Tourney(); Mail(); Chat();
            Shop(); Achievements(); Inventory(); Messages(); Worlds(); Tests();
        }

        // The objects and prefabs that each part of the game adds, in SceneTable.<Part>.cs.
        static partial void City();
        static partial void NewPlayer();
        static partial void Battles();
        static partial void Army();
        static partial void Cards();
        static partial void Summon();
        static partial void Ships();
        static partial void Arena();
        static partial void Tourney();
        static partial void Mail();
        static partial void Chat();
        static partial void Shop();
        static partial void Achievements();
        static partial void Inventory();
        static partial void Messages();
        static partial void Worlds();
        static partial void Tests();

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

        /// <summary>A new object under the parent.</summary>
        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
