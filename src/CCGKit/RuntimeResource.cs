/*
 * Builds an inventory entry, either a plain resource or a stack of cards, from stash records,
 * string rows, typed resource data or just a type name. Constructors resolve a CardType from
 * config.cardTypes or a ResourceStatic from config.resouceTypes and copy its localised name and
 * description. They store the quantity as an "Amount" stat in namedStats and other numbers, such
 * as price and experience cost, as further stats. Card entries keep their CardType in cardType,
 * which RuntimeCard's resource constructor reads for base stats and text.
 */
using System;
using System.Collections.Generic;

namespace CCGKit
{
    public class RuntimeResource
    {
        public int id;
        public string name;
        public string description;
        public string graphicPartName;
        public bool Hidden;
        public bool Useable;
        public ResourceType ResourceType;
        /// <summary>
        /// "Card" for card stacks built from stash data; otherwise the definition's Type string.
        /// </summary>
        public string type;
        /// <summary>
        /// Set only on the card paths; plain resources leave it null.
        /// </summary>
        public CardType cardType;
        public float PriceInGems;
        public DustProps DustProperties;
        public bool AvailableToBuy;
        public Dictionary<string, Stat> namedStats = new Dictionary<string, Stat>();

        /// <summary>
        /// Amount is built directly from the incoming stat rather than through AddStat. The card
        /// type must exist, since its Name is read without a null test.
        /// </summary>
        public RuntimeResource(StashCard card)
        {
            type = "Card";
            var _type = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == card.TypeID);
            cardType = _type;
            name = _type.Name[Player.Instance.config.Localisation];
            graphicPartName = cardType.GraphicPartName;
            namedStats.Add("Amount", new Stat(card.Amount));
            AddStat("ExpCost", _type.ExpCost, 0, Int32.MaxValue);
            AddStat("Price", card.Price, 0, Int32.MaxValue);
            AddStat("GiveLevel", card.GiveLevel, 0, 3);
        }

        /// <summary>
        /// Count and CardPrice are parsed and throw if non-numeric. A null GiveLevel becomes 0
        /// within the range 0..3.
        /// </summary>
        public RuntimeResource(StashCardString cardString)
        {
            type = "Card";
            var _type = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == int.Parse(cardString.Cardtype));
            cardType = _type;
            name = _type.Name[Player.Instance.config.Localisation];
            graphicPartName = _type?.GraphicPartName;
            AddStat("Amount", int.Parse(cardString.Count), 0, Int32.MaxValue);
            AddStat("ExpCost", _type.ExpCost, 0, Int32.MaxValue);
            AddStat("Price", int.Parse(cardString.CardPrice), 0, Int32.MaxValue);
            if (cardString.GiveLevel != null)
            AddStat("GiveLevel", int.Parse(cardString.GiveLevel), 0, 3);
            else
            AddStat("GiveLevel", 0, 0, 3);
        }

        /// <summary>
        /// Adds only the Amount stat, with no ExpCost, Price or GiveLevel.
        /// </summary>
        public RuntimeResource(CardType cardType, int amount)
        {
            type = "Card";
            this.cardType = cardType;
            name = cardType.Name[Player.Instance.config.Localisation];
            graphicPartName = cardType?.GraphicPartName;
            AddStat("Amount", amount, 0, Int32.MaxValue);
        }

        /// <summary>
        /// A type missing from config that is not "Card" matches neither branch, so the entry keeps
        /// default fields and gets no Amount stat.
        /// </summary>
        public RuntimeResource(ResourceStringData resourceData)
        {
            // Card entries also need a resource type named "Card" in config, since definition.Type is
            // read for them below.
            var definition = Player.Instance.config.resouceTypes.Find(x => x.Type == resourceData.Type);
            if (definition != null && resourceData.Type != "Card")
            {
                this.id = definition.ItemTypeId;
                this.name = definition.Name[Player.Instance.config.Localisation];
                this.graphicPartName = definition.GraphicPartName;
                this.type = definition.Type;
                this.description = definition.Description[Player.Instance.config.Localisation];
                AddStat("Amount", int.Parse(resourceData.Count), 0, Int32.MaxValue);
            }
            else if (resourceData.Type == "Card")
            {
                var cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == int.Parse(resourceData.CardTypeID));
                this.type = definition.Type;
                if (cardType != null)
                {
                    this.id = cardType.CardTypeId;
                    this.name = cardType.Name[Player.Instance.config.Localisation];
                    this.graphicPartName = cardType.GraphicPartName;
                    this.cardType = cardType;
                    AddStat("Amount", int.Parse(resourceData.Count), 0, Int32.MaxValue);
                }
                else
                {
                    // cardType is null here, so graphicPartName ends up null. Amount is fixed at 1
                    // whatever Count says.
                    this.graphicPartName = cardType?.GraphicPartName;
                    AddStat("Amount", 1, 0, Int32.MaxValue);
                }
            }
        }

        /// <summary>
        /// Branches are tested in order. Any non-CARD definition takes the first branch. A CARD
        /// definition whose data Type is "Card" takes the second branch. A CARD definition under
        /// any other Type name takes the third branch. Every path ends by adding Amount.
        /// </summary>
        public RuntimeResource(ResourceData resourceData)
        {
            var definition = Player.Instance.config.resouceTypes.Find(x => x.Type == resourceData.Type);
            // definition is dereferenced before any null test, so a type absent from config throws here.
            if (definition.ResourceType != ResourceType.CARD)
            {
                this.id = definition.ItemTypeId;
                this.name = definition.Name[Player.Instance.config.Localisation];
                this.graphicPartName = definition.GraphicPartName;
                this.type = definition.Type;
                this.description = definition.Description[Player.Instance.config.Localisation];
                Hidden = definition.Hidden;
                Useable = definition.Usable;
                PriceInGems = definition.PriceInGems;
                AvailableToBuy = definition.AvailableToBuy;
                this.ResourceType = definition.ResourceType;
                DustProperties = definition.DustProperties;
            }
            else if (resourceData.Type == "Card")
            {
                // If no card type matches, only the Amount stat is set.
                var cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == resourceData.CardTypeID);
                if (cardType != null)
                {
                    this.id = cardType.CardTypeId;
                    this.name = cardType.Name[Player.Instance.config.Localisation];
                    this.graphicPartName = cardType.GraphicPartName;
                    this.type = resourceData.Type;
                    this.cardType = cardType;
                    this.ResourceType = definition.ResourceType;
                }
            }
            else if (definition != null && resourceData.Type != "Card")
            {
                this.id = definition.ItemTypeId;
                this.name = definition.Name[Player.Instance.config.Localisation];
                this.graphicPartName = definition.GraphicPartName;
                this.type = definition.Type;
                this.description = definition.Description[Player.Instance.config.Localisation];
                Hidden = definition.Hidden;
                Useable = definition.Usable;
                PriceInGems = definition.PriceInGems;
                AvailableToBuy = definition.AvailableToBuy;
                this.ResourceType = definition.ResourceType;
            }
            // The amount keeps the source's own bounds rather than 0..Int32.MaxValue.
            AddStat("Amount", resourceData.Amount.baseValue, resourceData.Amount.minValue, resourceData.Amount.maxValue);
        }

        /// <summary>
        /// An unknown type name leaves every field at its default and adds no Amount stat, so
        /// indexing "Amount" later throws KeyNotFoundException.
        /// </summary>
        public RuntimeResource(string type, int amount, int minAmount = 0, int maxAmount = Int32.MaxValue)
        {
            ResourceStatic resourceData = Player.Instance.config.resouceTypes.Find(x => x.Type == type);
            if (resourceData != null)
            {
                this.id = resourceData.ItemTypeId;
                this.name = resourceData.Name[Player.Instance.config.Localisation];
                this.graphicPartName = resourceData.GraphicPartName;
                this.type = resourceData.Type;
                this.description = resourceData.Description[Player.Instance.config.Localisation];
                AddStat("Amount", amount, minAmount, maxAmount);
                PriceInGems = resourceData.PriceInGems;
                AvailableToBuy = resourceData.AvailableToBuy;
            }
        }

        /// <summary>
        /// Same numbering rule as RuntimeCard.AddStat: statId is the count before insertion, and a
        /// repeated name throws ArgumentException.
        /// </summary>
        public void AddStat(string name, int value, int minValue, int maxValue)
        {
            Stat stat = new Stat(false);
            stat.name = name;
            stat.baseValue = value;
            stat.minValue = minValue;
            stat.maxValue = maxValue;
            stat.statId = namedStats.Count;
            namedStats.Add(name, stat);
        }
    }
}
