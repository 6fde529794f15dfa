using System;
using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Progress of one region, asked for with SingleRegionProgressData. The counts and the reward
    /// flag come as strings.
    /// </summary>
    [Serializable]
    public class SingleRegionProgressResponse : BaseResponse
    {
        public string MusicPart;
        public string LocationCount;
        public string CardsCount;
        public string CardsObtained;
        public string RewardObtained;
        public List<LocationData> Locations;
        public List<ResourceData> Rewards;
        public BossData FinalBoss;
        public List<BossData> Bosses;
    }
}
