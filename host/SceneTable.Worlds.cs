// The start's scene table: the worlds scene's two views, hidden until the scene shows one, and the map's section of three world places.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Worlds()
        {
            SceneSpec worlds = EngineHost.Scenes["WorldsScene"];
            var previous = worlds.Setup;
            worlds.Setup = root =>
            {
                previous?.Invoke(root);
                var scene = root.GetComponent<WorldsScene>();
                scene.WorldsdMap.gameObject.SetActive(false);
                scene.SinglWorldMap.gameObject.SetActive(false);
                GameObject section = scene.WorldsdMap.SectionPrefab;
                var positions = new List<Transform>();
                for (int i = 1; i <= 3; i++)
                    positions.Add(Child(section, "Position" + i).transform);
                section.AddComponent<Block3worlds>().positions = positions;
            };
        }
    }
}
