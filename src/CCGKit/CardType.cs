/*
 * Static definition of a card type. Its texts are string-keyed dictionaries, its stats are
 * integers, and its disenchant resources are lists keyed by string. CardTypeId defaults to 1 and
 * GraphicPartName to empty, while the dictionaries start null.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class CardType
    {
        
        public int CardTypeId { get; set; } = 1;
        public int Speed;
        public Dictionary<string, string> Name { get; set; }
        public Dictionary<string, string> Description { get; set; }
        public int FatigueCost { get; set; }
        public int Health { get; set; }
        public int Attack { get; set; }
        public int Rarity { get; set; }
        public int ExpCost { get; set; }
        public Dictionary<string, string> AbilityName { get; set; }
        public Dictionary<string, string> AbilityDescription { get; set; }
        public Dictionary<string, List<ResourceData>> DisenchantResources { get; set; }
        public string GraphicPartName { get; set; } = "";
        
        
    }
}
