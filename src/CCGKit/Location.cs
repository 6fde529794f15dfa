/*
 * Holds a runtime copy of one map location, built from LocationData. It has the name in the
 * player's configured language, step counts and cost, defender and special-item settings,
 * background name, region cards and availability.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class Location
    {
        public int ID;
        public string Name;

        public int PlayerSteps;
        public int TotalSteps;
        public int StepCost;

        public string DefenderType;
        public string DefenderGraphicPartName;
        public int DefenderID;
        public bool SpecialLocationItem;
        public int SpecialItemCount;
        public string SpecialItemType;
        public int SeekingLandID;
        public string BackImageName;

        public List<RegionCard> Cards;
        public bool Available;

        public Location(LocationData data)
        {
            ID = data.ID;
            // Name is indexed by the player's configured localisation, so the config value must
            // exist as an index or key in data.Name.
            Name = data.Name[Player.Instance.config.Localisation];

            PlayerSteps = data.PlayerSteps;
            // The data's StepCount becomes TotalSteps here; PlayerSteps holds the player's count
            // separately.
            TotalSteps = data.StepCount;
            StepCost = data.StepCost;

            DefenderType = data.DefenderType;
            DefenderID = data.DefenderID;
            DefenderGraphicPartName = data.DefenderGraphicPartName;
            SpecialLocationItem = data.SpecialLocationItem;
            SpecialItemCount = data.SpecialItemCount;
            SpecialItemType = data.SpecialItemType;
            BackImageName = data.BackImageName;
            SeekingLandID = data.SeekingLandID;


            // The list is new, so adding or removing cards here leaves data.Cards unchanged,
            // though both lists hold the same elements.
            Cards = new List<RegionCard>();
            Cards.AddRange(data.Cards);

            Available = data.Available;
        }

        public void UpdateLocation()
        {
        }
    }
}
