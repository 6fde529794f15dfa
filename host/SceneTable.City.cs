// The scene table's City part: the HUD counters of the player's level, endurance, fatigue, silver and amber.
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void City()
        {
            EngineHost.Scenes["City"].Objects.AddRange(new[] { Hud("HUD/Level", "LEVEL"), Hud("HUD/Endurance", "ENDURANCE"), Hud("HUD/Fatigue", "FATIGUE"),
                Hud("HUD/Money", "Money", true), Hud("HUD/Gems", "Premium money", true) });
        }
    }
}
