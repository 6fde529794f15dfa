using System;
using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Boss record from the server: a region's final boss, a wandering boss of the player's list or
    /// the boss met while searching. Name is keyed by language; RemainingTime is in seconds.
    /// </summary>
    [Serializable]
    public class BossData
    {
        public int ID;
        public Dictionary<string, string> Name;
        public string GraphicPartName;
        public int Attack;
        public int Health;
        public bool Available;
        public long RemainingTime;
        public List<ResourceData> Reward;
    }
}
