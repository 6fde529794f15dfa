/*
 * Turns a SummonData record into a summon offer. It copies the display fields, converts each
 * listed card into a RuntimeResource through the string-row constructor and each price through the
 * ResourceData constructor.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class RuntimeSummon
    {
        public int ID;
        public string RecruitmentType;
        public string Name;
        public string EventEndTimeLeft;
        public int CardCount;
        public int StartsShowed;
        public string StartsText;
        public string Description;
        public string BigDescription;
        public int MinStars;
        public int MaxStars;
        public string SaveDir;
        public string ImageUrl;
        /// <summary>
        /// One entry per data.Cards item, in the same order.
        /// </summary>
        public List<RuntimeResource> RecrtuitmentTypes = new List<RuntimeResource>();
        public List<RuntimeResource> Prices = new List<RuntimeResource>();

        public RuntimeSummon(SummonData data)
        {
            ID = data.ID;
            RecruitmentType = data.RecruitmentType;
            Name = data.Name;
            Description = data.Description;
            MinStars = data.MinStars;
            MaxStars = data.MaxStars;
            CardCount = data.CardCount;
            Description = data.Description;
            BigDescription = data.BigDescription;
            SaveDir = data.SaveDir;
            ImageUrl = data.ImageUrl;
            foreach (ResourceStringData card in data.Cards)
            {
                RecrtuitmentTypes.Add(new RuntimeResource(card));
            }
            foreach (ResourceData price in data.Prices)
            {
                Prices.Add(new RuntimeResource(price));
            }
        }
    }
}
