/*
 * Plain data record for a player's id, name, stats, avatar, guild, army limits, army index,
 * resources and activities.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class PlayerData
    {
        public int id;
        public string name;
        public List<Stat> stats;
        public string avatar;
        public int guildId;
        public int maxArmiesCount;
        public int armyIndex;
        public List<ResourceData> Resources;
        public List<Activity> Activities;
    }
}
