// The start's scene table: the test scene's battle effects, which its editor wiring lists.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Tests()
        {
            EngineHost.Scenes["TestScene"].Setup = root => root.GetComponent<TestScene>().BattleEffects = new List<GameObject>
            {
                Resources.Load<GameObject>("Effects/Hit"), Resources.Load<GameObject>("Effects/Heal")
            };
        }
    }
}
