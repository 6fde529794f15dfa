// Stand-in of the game's server: the static game data and settings read from data/*.json (card types, resources, team abilities, levels, achievements, config).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// The static data of the game, as the client's GameConfiguration fetches it (served as read
    /// from the files, in the client's shapes), with typed views for the controllers' sums.
    /// Files: cardtypes.json, resourcetypes.json, teamabilities.json, exptolevel.json,
    /// achievements.json, config.json, chat.json.
    /// </summary>
    public class GameData
    {
        public readonly string Folder;

        /// <summary>The client's CardType list, as served by static/CardTypes.</summary>
        public readonly JArray CardTypesJson;
        public readonly JArray ResourceTypesJson;
        public readonly JArray TeamAbilitiesJson;
        /// <summary>The client's ExpToLevel: {"rarity": {"&lt;rarity&gt;": {"&lt;level&gt;": ExpToLevelData}}}, expanded from the rules in exptolevel.json.</summary>
        public readonly JObject ExpToLevelJson;
        public readonly JArray AchievementsJson;

        public readonly List<CardTypeInfo> CardTypes;
        public readonly List<ResourceTypeInfo> ResourceTypes;
        public readonly ServerConfig Config;
        public readonly ChatConfig Chat;

        readonly Dictionary<int, Dictionary<int, ExpLevel>> expTable = new Dictionary<int, Dictionary<int, ExpLevel>>();

        public GameData(string folder)
        {
            Folder = folder;
            CardTypesJson = (JArray)Read("cardtypes.json");
            ResourceTypesJson = (JArray)Read("resourcetypes.json");
            TeamAbilitiesJson = (JArray)Read("teamabilities.json");
            AchievementsJson = (JArray)Read("achievements.json");
            CardTypes = CardTypesJson.ToObject<List<CardTypeInfo>>();
            ResourceTypes = ResourceTypesJson.ToObject<List<ResourceTypeInfo>>();
            Config = Read("config.json").ToObject<ServerConfig>();
            Chat = Read("chat.json").ToObject<ChatConfig>();
            ExpToLevelJson = ExpandExpTable((JObject)Read("exptolevel.json"));
        }

        readonly Dictionary<string, JObject> seeds = new Dictionary<string, JObject>();

        /// <summary>A part's seed data file, read once.</summary>
        public JObject Seed(string file)
        {
            return seeds.TryGetValue(file, out JObject seed) ? seed : seeds[file] = (JObject)Read(file);
        }

        public JToken Read(string file)
        {
            string path = Path.Combine(Folder, file);
            if (!File.Exists(path))
                throw new FileNotFoundException("The game server stand-in's data file is missing: " + path, path);
            using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        public CardTypeInfo CardType(int typeId) { return CardTypes.Find(t => t.CardTypeId == typeId); }

        public ResourceTypeInfo ResourceType(string type) { return ResourceTypes.Find(r => r.Type == type); }

        /// <summary>The level table row of a rarity and level, or null outside the table.</summary>
        public ExpLevel ExpLevel(int rarity, int level)
        {
            Dictionary<int, ExpLevel> levels;
            ExpLevel row;
            return expTable.TryGetValue(rarity, out levels) && levels.TryGetValue(level, out row) ? row : null;
        }

        public int MaxCardLevel(int rarity)
        {
            Dictionary<int, ExpLevel> levels;
            return expTable.TryGetValue(rarity, out levels) ? levels.Keys.Max() : 1;
        }

        /// <summary>Attack of a card of this type at this level: the type's Attack times each level's modAttack below it, rounded down at each step (as the client's UpgradeCard works it out).</summary>
        public int CardAttack(CardTypeInfo type, int level)
        {
            int attack = type.Attack;
            for (int i = 1; i < level; i++)
                attack = (int)Math.Floor(attack * (ExpLevel(type.Rarity, i)?.modAttack ?? 1f));
            return attack;
        }

        public int CardHealth(CardTypeInfo type, int level)
        {
            int health = type.Health;
            for (int i = 1; i < level; i++)
                health = (int)Math.Floor(health * (ExpLevel(type.Rarity, i)?.modHealth ?? 1f));
            return health;
        }

        /// <summary>Selling price of a card: by rarity, times its evolution, plus a sum per level above 1.</summary>
        public int CardPrice(CardTypeInfo type, int level, int evolution)
        {
            int byRarity;
            Config.CardPrice.ByRarity.TryGetValue(type.Rarity.ToString(CultureInfo.InvariantCulture), out byRarity);
            return byRarity * Math.Max(1, evolution) + Config.CardPrice.PerLevel * Math.Max(0, level - 1);
        }

        /// <summary>Experience the player needs from this level to the next.</summary>
        public int PlayerExpToLevel(int level)
        {
            var rule = Config.PlayerLevels;
            return (int)Math.Round(rule.FirstLevelExp * Math.Pow(rule.Growth, Math.Max(0, level - 1)));
        }

        JObject ExpandExpTable(JObject rules)
        {
            var rarities = new JObject();
            foreach (JProperty rarityRule in ((JObject)rules["rarity"]).Properties())
            {
                int rarity = int.Parse(rarityRule.Name, CultureInfo.InvariantCulture);
                var rule = rarityRule.Value.ToObject<ExpRule>();
                var levels = new JObject();
                var table = new Dictionary<int, ExpLevel>();
                for (int level = 1; level <= rule.maxLevel; level++)
                {
                    var row = new ExpLevel
                    {
                        modHealth = rule.modHealth,
                        modAttack = rule.modAttack,
                        expToLevel = (int)Math.Round(rule.firstExp * Math.Pow(rule.growth, level - 1)),
                        expCost = rule.expCost * level,
                    };
                    table[level] = row;
                    levels[level.ToString(CultureInfo.InvariantCulture)] = JObject.FromObject(row);
                }
                expTable[rarity] = table;
                rarities[rarityRule.Name] = levels;
            }
            return new JObject { ["rarity"] = rarities };
        }
    }

    /// <summary>The fields of the client's CardType that the server works with.</summary>
    public class CardTypeInfo
    {
        public int CardTypeId;
        public int Rarity;
        public int Attack;
        public int Health;
        public int Speed;
        public int FatigueCost;
        public int ExpCost;
        public string GraphicPartName;
        public Dictionary<string, string> Name;
        /// <summary>Evolution ("1".."4") -> list of the client's ResourceData.</summary>
        public Dictionary<string, JArray> DisenchantResources;

        public string NameIn(string localization)
        {
            string text;
            return Name != null && (Name.TryGetValue(localization ?? "EN", out text) || Name.TryGetValue("EN", out text)) ? text : "card " + CardTypeId;
        }

        /// <summary>Highest evolution: 2 for rarity 1, 3 for rarity 2, else 4 (as the client's RuntimeCard caps it).</summary>
        public int MaxEvolution { get { return Rarity == 1 ? 2 : Rarity == 2 ? 3 : 4; } }
    }

    /// <summary>The fields of the client's ResourceStatic that the server works with.</summary>
    public class ResourceTypeInfo
    {
        public int ItemTypeId;
        public string Type;
        public string GraphicPartName;
        /// <summary>Name of the client's ResourceType enum: OLD, DUST, CARD, CURRENCY, BOX, STAT_MODIFIERS.</summary>
        public string ResourceType;
        public bool Hidden;
        public bool Usable;
        public float PriceInGems;
        public bool AvailableToBuy;
        public JObject DustProperties;
        public Dictionary<string, string> Name;
    }

    /// <summary>The client's ExpToLevelData.</summary>
    public class ExpLevel
    {
        public float modHealth;
        public float modAttack;
        public int expToLevel;
        public int expCost;
    }

    /// <summary>A rarity's rule in exptolevel.json: levels 1..maxLevel, expToLevel = firstExp * growth^(level-1), expCost = expCost * level.</summary>
    public class ExpRule
    {
        public int maxLevel;
        public float firstExp;
        public float growth;
        public int expCost;
        public float modAttack;
        public float modHealth;
    }

    /// <summary>data/config.json: the server's settings.</summary>
    public class ServerConfig
    {
        public int ImprovementCardCostModifier = 10;
        /// <summary>Squads in each army (numbered 1..SquadsPerArmy).</summary>
        public int SquadsPerArmy = 3;
        /// <summary>The hero of a new player whose PlayerWay is not a card type.</summary>
        public int DefaultHeroType = 1;
        /// <summary>Name given to a player created without one: prefix + player id.</summary>
        public string GeneratedNamePrefix = "Wanderer";
        public int MinNameLength = 4;
        public int MaxNameLength = 20;
        /// <summary>Recovering stats: stat name -> seconds per point and the timer stat that tells the time to the next point.</summary>
        public Dictionary<string, RecoveryRule> Recovery = new Dictionary<string, RecoveryRule>();
        public PlayerLevelRule PlayerLevels = new PlayerLevelRule();
        public CardPriceRule CardPrice = new CardPriceRule();
        /// <summary>Text shown to the player for an error code (BaseResponse.Error).</summary>
        public Dictionary<string, string> ErrorTexts = new Dictionary<string, string>();
    }

    public class RecoveryRule
    {
        public int Seconds = 300;
        public string Timer;
    }

    public class PlayerLevelRule
    {
        public int MaxLevel = 50;
        public double FirstLevelExp = 100;
        public double Growth = 1.3;
    }

    public class CardPriceRule
    {
        public Dictionary<string, int> ByRarity = new Dictionary<string, int>();
        public int PerLevel = 5;
    }

    /// <summary>data/chat.json: the chat server's channels.</summary>
    public class ChatConfig
    {
        public List<string> Channels = new List<string>();
        public string DefaultChannel = "General";
        /// <summary>Messages kept per channel for SHOW_HISTORY.</summary>
        public int HistorySize = 50;
        /// <summary>color_html of players' messages; the client shows "#FFFF66" as plain text and wraps any other in a colour tag.</summary>
        public string PlayerColor = "#FFFF66";
        public string SystemColor = "#66CCFF";
    }
}
