// The start's scene table: the summon scene's card places and effects, which its editor wiring lists, and the panels hidden until a summon.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Summon()
        {
            SceneSpec scene = EngineHost.Scenes["SummonScene"];
            scene.Objects.AddRange(new[]
            {
                new ObjectSpec("CardPlaces/1"), new ObjectSpec("CardPlaces/2"), new ObjectSpec("CardPlaces/3"),
                new ObjectSpec("Effects/Glow", typeof(ParticleSystem)) { Active = false },
            });
            scene.Setup = root =>
            {
                var summon = root.GetComponent<SummoneScene>();
                summon.cardPositions = root.transform.Find("CardPlaces").Cast<Transform>().ToList();
                summon.Effects = new List<ParticleSystem> { root.transform.Find("Effects/Glow").GetComponent<ParticleSystem>() };
                summon.InfoPanel.gameObject.SetActive(false);
                summon.CollectButton.gameObject.SetActive(false);
            };
        }
    }
}
