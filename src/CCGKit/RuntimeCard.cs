/*
 * Builds the in-memory card used by squads and screens from five sources: a plain card record, a
 * string-typed card row, a typed unique-card record, a bare card type, or a stash resource. Each
 * constructor finds the card's CardType in Player.Instance.config, copies its text in the language
 * config.Localisation selects, and fills namedStats through AddStat. Stats live in one dictionary
 * keyed by name, and statId records the order they were added. GetCombos lists the team abilities
 * that include this card's type, and RuntimeSquad sums these cards' ATTACK and HEALTH and listens
 * for changes to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCGKit;
using UnityEngine;
using UnityEngine.Events;

namespace CCGKit
{
    public class RuntimeCard
    {
        public int Id { get; set; }
        /// <summary>
        /// Every constructor assigns this, so the default of 1 never survives construction.
        /// </summary>
        public int CardTypeId { get; set; } = 1;
        public int ManaCost { get; set; }
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string graphicPartName { get; set; } = "";
        public string AbilityName { get; set; }
        public string AbilityDescription { get; set; }
        /// <summary>
        /// Only the string-row and unique-card constructors set Locked and OnMission from their
        /// source; cards built any other way leave both false.
        /// </summary>
        public bool Locked;
        public bool OnMission;
        public List<ResourceData> DisenchantResources { get; set; }
        /// <summary>
        /// RuntimeSquad reads "ATTACK", "HEALTH" and "SPEED" by direct indexing, so a card placed
        /// in a squad needs those keys present.
        /// </summary>
        public Dictionary<string, Stat> namedStats = new Dictionary<string, Stat>();
        public UnityEvent CardDestroyer = new UnityEvent();

        /// <summary>
        /// Adds no stats, so namedStats stays empty and ManaCost stays 0; non-numeric CardID or
        /// CardType strings make Int32.Parse throw.
        /// </summary>
        public RuntimeCard(CardData card)
        {
            Id = Int32.Parse(card.CardID);
            CardTypeId = Int32.Parse(card.CardType);
            // Find returns null when no type matches, and the null-conditional reads below then
            // leave the text fields null.
            var type = Player.Instance.config.cardTypes.Find(x1 => x1.CardTypeId == CardTypeId);
            Name = type?.Name[Player.Instance.config.Localisation];
            Description = type?.Description[Player.Instance.config.Localisation];
            graphicPartName = card.GraphicPartName;
            AbilityName = type?.AbilityName[Player.Instance.config.Localisation];
            AbilityDescription = type?.AbilityDescription[Player.Instance.config.Localisation];
            DisenchantResources = type?.DisenchantResources[card.Evolution];
        }

        /// <summary>
        /// Every number arrives as a string and is parsed, so a null or non-numeric field throws.
        /// The type must be found, since FatigueCost and Rarity are read from it without a null
        /// test.
        /// </summary>
        public RuntimeCard(CardDataString card)
        {
            Id = int.Parse(card.CardID);
            CardTypeId = int.Parse(card.CardType);
            var type = Player.Instance.config.cardTypes.Find(x1 => x1.CardTypeId == CardTypeId);
            Name = type?.Name[Player.Instance.config.Localisation];
            Description = type?.Description[Player.Instance.config.Localisation];
            ManaCost = type.FatigueCost;
            graphicPartName = type?.GraphicPartName;
            AbilityName = type?.AbilityName[Player.Instance.config.Localisation];
            AbilityDescription = type?.AbilityDescription[Player.Instance.config.Localisation];
            AddStat("HEALTH", Int32.Parse(card.CardHealth), 0, 1000000);
            AddStat("ATTACK", Int32.Parse(card.CardAttack), 0, 1000000);
            // The experience range is capped by the required experience, e.g. CardExp "40" and
            // CardRequiredExp "100" give 40 in the range 0..100.
            AddStat("EXPERIENCE", Int32.Parse(card.CardExp), 0, Int32.Parse(card.CardRequiredExp));
            AddStat("RequiredExp", Int32.Parse(card.CardRequiredExp), 1, 1000000);
            AddStat("LEVEL", Int32.Parse(card.CardLevel), 1, Int32.Parse(card.CardMaxLevel));
            AddStat("PATH", Int32.Parse(card.CardPath), 0, 3);
            AddStat("Rarity", type.Rarity, 1, 6);
            // The evolution cap follows rarity: rarity 1 allows up to 2, rarity 2 up to 3, and any
            // other rarity up to 4, so rarity 5 gives the range 1..4.
            if (type.Rarity == 1)
            AddStat("Evolution", Int32.Parse(card.CardEvolution), 1, 2);
            else if (type.Rarity == 2)
            AddStat("Evolution", Int32.Parse(card.CardEvolution), 1, 3);
            else
            AddStat("Evolution", Int32.Parse(card.CardEvolution), 1, 4);
            AddStat("Price", Int32.Parse(card.CardPrice), 0, 1000000);
            // No ContainsKey check guards this lookup, unlike the unique-card constructor.
            DisenchantResources = type?.DisenchantResources[card.CardEvolution];
            // bool.Parse accepts only "True" or "False", in any letter case, and throws on
            // anything else.
            Locked = bool.Parse(card.CardLocked);
            OnMission = bool.Parse(card.CardOnMission);
        }

        /// <summary>
        /// Copies the record's stats first, then adds PATH, Rarity, Evolution and Price. Those four
        /// names must not already be among card.Stats, because AddStat has no duplicate handling.
        /// </summary>
        public RuntimeCard(UniqueCardData card)
        {
            Id = card.ID;
            CardTypeId = card.TypeID;
            var type = Player.Instance.config.cardTypes.Find(x1 => x1.CardTypeId == CardTypeId);
            Name = type?.Name[Player.Instance.config.Localisation];
            Description = type?.Description[Player.Instance.config.Localisation];
            ManaCost = type.FatigueCost;
            graphicPartName = type?.GraphicPartName;
            AbilityName = type?.AbilityName[Player.Instance.config.Localisation];
            AbilityDescription = type?.AbilityDescription[Player.Instance.config.Localisation];
            foreach (var item in card.Stats.Values)
            {
                try
                {
                    // If two stats share a type, Add throws ArgumentException and the catch copies
                    // the later entry's base, min and max onto the Stat already stored, so the
                    // last entry's values win.
                    namedStats.Add(item.type, new Stat(item));
                }
                catch (ArgumentException)
                {
                    namedStats[item.type].baseValue = item.baseValue;
                    namedStats[item.type].minValue = item.minValue;
                    namedStats[item.type].maxValue = item.maxValue;
                }
            }
            AddStat("PATH", card.Path, 0, 3);
            AddStat("Rarity", type.Rarity, 1, 6);
            if (type.Rarity == 1)
            AddStat("Evolution", card.Evolution, 1, 2);
            else if (type.Rarity == 2)
            AddStat("Evolution", card.Evolution, 1, 3);
            else
            AddStat("Evolution", card.Evolution, 1, 4);
            AddStat("Price", card.Price, 0, 1000000);
            // The evolution number is turned into a string key, e.g. evolution 2 reads key "2". A
            // missing key gives an empty list instead of throwing.
            DisenchantResources = type.DisenchantResources.ContainsKey(card.Evolution.ToString()) ? type?.DisenchantResources[card.Evolution.ToString()] : new List<ResourceData>();
            Locked = card.Locked;
            OnMission = card.OnMission;
        }

        /// <summary>
        /// Builds a template card at level 1 with 0 experience, path 1 and evolution 1. Health,
        /// attack and speed come from the type, and Id stays 0. The type's disenchant table must
        /// contain key "1".
        /// </summary>
        public RuntimeCard(CardType card)
        {
            CardTypeId = card.CardTypeId;
            Name = card.Name[Player.Instance.config.Localisation];
            Description = card.Description[Player.Instance.config.Localisation];
            ManaCost = card.FatigueCost;
            AddStat("HEALTH", card.Health, 0, 1000000);
            AddStat("ATTACK", card.Attack, 0, 1000000);
            AddStat("EXPERIENCE", 0, 0, 1000000);
            AddStat("LEVEL", 1, 1, 1000000);
            AddStat("PATH", 1, 0, 3);
            AddStat("Rarity", card.Rarity, 1, 6);
            if (card.Rarity == 1)
            AddStat("Evolution", 1, 1, 2);
            else if (card.Rarity == 2)
            AddStat("Evolution", 1, 1, 3);
            else
            AddStat("Evolution", 1, 1, 4);
            AddStat("SPEED", card.Speed, 0, 100);
            DisenchantResources = card.DisenchantResources["1"];
            graphicPartName = card.GraphicPartName;
            AbilityName = card.AbilityName[Player.Instance.config.Localisation];
            AbilityDescription = card.AbilityDescription[Player.Instance.config.Localisation];
        }

        /// <summary>
        /// Id stays 0 and Name is taken as already localised on the resource. The resource's Stat
        /// objects are added by reference, so a change made through either object shows in both.
        /// Any resource stat name that matches one added above throws on Add.
        /// </summary>
        public RuntimeCard(RuntimeResource card)
        {
            Name = card.name;
            CardTypeId = card.cardType.CardTypeId;
            Description = card.cardType.Description[Player.Instance.config.Localisation];
            graphicPartName = card.cardType.GraphicPartName;
            AbilityName = card.cardType.AbilityName[Player.Instance.config.Localisation];
            AbilityDescription = card.cardType.AbilityDescription[Player.Instance.config.Localisation];
            ManaCost = card.cardType.FatigueCost;
            AddStat("HEALTH", card.cardType.Health, 0, 1000000);
            AddStat("ATTACK", card.cardType.Attack, 0, 1000000);
            AddStat("EXPERIENCE", 0, 0, 1000000);
            AddStat("LEVEL", 1, 1, 1000000);
            AddStat("PATH", 1, 0, 3);
            AddStat("Rarity", card.cardType.Rarity, 1, 6);
            if (card.cardType.Rarity == 1)
            AddStat("Evolution", 1, 1, 2);
            else if (card.cardType.Rarity == 2)
            AddStat("Evolution", 1, 1, 3);
            else
            AddStat("Evolution", 1, 1, 4);
            AddStat("SPEED", card.cardType.Speed, 0, 100);
            foreach (var item in card.namedStats)
            {
                namedStats.Add(item.Key, item.Value);
            }
            DisenchantResources = card.cardType.DisenchantResources["1"];
        }


        /// <summary>
        /// Returns every ability that lists this type, whether or not the rest of its members are
        /// present; RuntimeSquad then filters the result with IsFullComplete.
        /// </summary>
        public List<TeamAbility> GetCombos()
        {
            return Player.Instance.config.teamAbilities.FindAll(x1 => x1.CardTypes.Contains(CardTypeId));
        }

        /// <summary>
        /// statId equals the count before insertion, so the first stat gets 0 and the third gets 2.
        /// A name that is already present makes Dictionary.Add throw ArgumentException.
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
