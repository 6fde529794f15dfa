using System;
using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Region record from the server, as listed by ShowRegions; Name and Description are keyed by
    /// language.
    /// </summary>
    [Serializable]
    public class RegionData
    {
        public int ID;
        public Dictionary<string, string> Name;
        public Dictionary<string, string> Description;
        public bool Available;
        public long EventEndTimeLeft;
        public string MusicPart;
        public int CardsForRewardCount;
        public int CardsForRewardObtained;
        public bool RewardObtained;
        public List<LocationData> Locations;
        public List<ResourceData> Rewards;
        public BossData FinalBoss;
        public List<BossData> Bosses;
        public List<ShopLotStrings> Offers;
    }
}
