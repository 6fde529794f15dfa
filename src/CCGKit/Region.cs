/*
 * Client model of a map region. It is built either from an all-string record, whose ID,
 * availability and event time are parsed, or from a typed RegionData that also carries localised
 * text, locations, rewards, bosses and shop offers. Locations are kept sorted by ascending ID.
 * PopulateRigionWithProgressData later refreshes an existing region from a progress response,
 * parsing its string counts.
 */
using System;
using System.Collections.Generic;
using CCGKit.Shop;

namespace CCGKit
{
    public class Region
    {
       
        public int ID;
        public string Name;
        public string Description;
        public long EventEndTimeLeft;
        public bool Available;
        public string MusicPart;
        public int LocationCount;
        public int CardsForRewardCount;
        
        public int CardsForRewardObtained;
        public bool RewardCardsObtained;

        public BossData FinalBoss;
        public List<BossData> Bosses;

        public List<ResourceData> Rewards = new List<ResourceData>();
            
        public List<Location> Locations = new List<Location>();

        public List<RuntimeOfferLot> Offers = new List<RuntimeOfferLot>();
        
        
        /// <summary>
        /// Int32.Parse, Boolean.Parse and long.Parse throw FormatException on malformed strings.
        /// Locations, rewards and offers stay empty with this constructor.
        /// </summary>
        public Region(StringRegion data)
        {
            ID = Int32.Parse(data.ID);
            Name = data.Name;
            Description = data.Description;
            Available = Boolean.Parse(data.Available);
            EventEndTimeLeft = long.Parse(data.EventEndTimeLeft);
        }
        
        public Region(RegionData data)
        {
            ID = data.ID;
            // Name and Description are dictionaries keyed by the configured localisation code; a
            // missing key throws KeyNotFoundException.
            Name = data.Name[Player.Instance.config.Localisation];
            Description = data.Description[Player.Instance.config.Localisation];
            Available = data.Available;
            EventEndTimeLeft = data.EventEndTimeLeft;
            MusicPart = data.MusicPart;
            CardsForRewardCount = data.CardsForRewardCount;
            CardsForRewardObtained = data.CardsForRewardObtained;
            RewardCardsObtained = data.RewardObtained;
            
            Locations.Clear();
            
            
            foreach (var location in data.Locations)
            {
                Locations.Add(new Location(location));
            }
            
            foreach (var reward in data.Rewards)
            {
                Rewards.Add(reward);
            }

            // FinalBoss and Bosses are copied only when present; otherwise they stay null.
            if (data.FinalBoss != null)
            {
                FinalBoss = data.FinalBoss;
            }

            if (data.Bosses != null)
            {
                Bosses = data.Bosses;
            }
            
            // Ascending ID order; Player.GetMaxAvailableLocation relies on this order when it
            // picks the last available location.
            Locations.Sort((x , x1) => x.ID.CompareTo(x1.ID));
            
            Offers.Clear();
            
            foreach (var offer in data.Offers)
            {
                Offers.Add(new RuntimeOfferLot(offer));
            }
        }

        /// <summary>
        /// Refreshes an already built region. Locations are rebuilt and re-sorted, while FinalBoss
        /// and Bosses change only when the response carries them.
        /// </summary>
        public void PopulateRigionWithProgressData(SingleRegionProgressResponse data)
        {
            MusicPart = data.MusicPart;
            LocationCount = Int32.Parse(data.LocationCount);
            
            CardsForRewardCount = Int32.Parse(data.CardsCount);
            CardsForRewardObtained = Int32.Parse(data.CardsObtained);
            RewardCardsObtained = Boolean.Parse(data.RewardObtained);
            
            
            Locations.Clear();
            
            foreach (var location in data.Locations)
            {
                Locations.Add(new Location(location));
            }
            
            foreach (var reward in data.Rewards)
            {
            }

            if (data.FinalBoss != null)
            {
                FinalBoss = data.FinalBoss;
            }

            if (data.Bosses != null)
            {
                Bosses = data.Bosses;
            }
            
            Locations.Sort((x , x1) => x.ID.CompareTo(x1.ID));
        }
    }
}
