// Stand-in of the game's server: the stored player model (players, their cards, stash, armies), as kept in memory and in data/*.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// A player as the server keeps it. The same shape is read from data/players.json (seed players)
    /// and data/newplayer.json (the template of a new player). Partial: a job's controller file may
    /// add the fields its job keeps per player (they are then read from the seed files too).
    /// </summary>
    public partial class PlayerRecord
    {
        public int PlayerId;
        /// <summary>Null or empty while the player has not chosen a name.</summary>
        public string Name;
        /// <summary>Set when the player has an account (FULL login); null otherwise.</summary>
        public string Email;
        /// <summary>The client's password hash: lowercase hex MD5 of (password + login salt), as LoginData sends it.</summary>
        public string PassHash;
        /// <summary>The devices bound to this player; a device belongs to one player at a time.</summary>
        public List<string> DeviceIds = new List<string>();
        /// <summary>The hero card type chosen after the comic (LoginData.PlayerWay).</summary>
        public int PlayerWay;
        public string Localization = "EN";
        /// <summary>The avatar's graphic part name: a card art name (the client looks it up as a card icon).</summary>
        public string Avatar;

        /// <summary>LEVEL, EXPERIENCE, ENDURANCE, FATIGUE, UPGRADE_POINTS, ... by name.</summary>
        public Dictionary<string, StatValue> Stats = new Dictionary<string, StatValue>();
        /// <summary>Amount of each resource type (Money, Premium money, Tickets, ...), by the type's name.</summary>
        public Dictionary<string, int> Resources = new Dictionary<string, int>();
        /// <summary>The player's unique cards (the reserve); armies refer to them by ID.</summary>
        public List<CardRecord> Cards = new List<CardRecord>();
        /// <summary>Cards held as counted resources, by type.</summary>
        public List<StashRecord> Stash = new List<StashRecord>();
        public List<ArmyRecord> Armies = new List<ArmyRecord>();
        public int DefaultArmy;
        /// <summary>Armies the player may use now (MaxArmiesCount) and at most (MaxArmiesCountTotal).</summary>
        public int MaxArmiesCount = 1;
        public int MaxArmiesCountTotal = 5;
        public NotificationRecord Notification = new NotificationRecord();
        /// <summary>The bosses shown to the player, in the client's BossData shape (filled by the jobs that use bosses).</summary>
        public JArray Bosses = new JArray();

        public bool HasName { get { return !string.IsNullOrWhiteSpace(Name); } }
        public bool HasAccount { get { return !string.IsNullOrWhiteSpace(Email); } }

        public StatValue Stat(string name)
        {
            StatValue stat;
            return Stats.TryGetValue(name, out stat) ? stat : null;
        }

        public int Resource(string type)
        {
            int amount;
            return Resources.TryGetValue(type, out amount) ? amount : 0;
        }

        public CardRecord Card(int id) { return Cards.Find(c => c.ID == id); }

        public ArmyRecord Army(int id) { return Armies.Find(a => a.ID == id); }

        /// <summary>The squad holding the card, or null when the card is in no army.</summary>
        public SquadRecord SquadOf(int cardId)
        {
            return Armies.SelectMany(a => a.Squads).FirstOrDefault(s => s.Cards.Contains(cardId));
        }

        public override string ToString() { return "player " + PlayerId + " (" + (Name ?? "no name") + ")"; }
    }

    /// <summary>A stat of the player: value within Min..Max. A recovering stat (ENDURANCE, FATIGUE) also keeps when its recovery began.</summary>
    public class StatValue
    {
        public int Value;
        public int Min;
        public int Max = int.MaxValue;
        /// <summary>When the stat started recovering from below Max (UTC); null when full or not recovering.</summary>
        public DateTime? RecoveringSince;

        public StatValue() { }
        public StatValue(int value, int min, int max) { Value = value; Min = min; Max = max; }

        public StatValue Copy() { return (StatValue)MemberwiseClone(); }
    }

    /// <summary>A unique card. Attack and Health are the card's current values (0 in seed data means: work them out from type and level).</summary>
    public class CardRecord
    {
        public int ID;
        public int TypeID;
        public int Level = 1;
        public int Experience;
        public int Evolution = 1;
        public int Path = 1;
        public int Attack;
        public int Health;
        /// <summary>Locked by the player; a card in an army is also answered as Locked.</summary>
        public bool Locked;
        public bool OnMission;

        public CardRecord Copy() { return (CardRecord)MemberwiseClone(); }
    }

    /// <summary>Cards of one type held in the stash as a count.</summary>
    public class StashRecord
    {
        public int TypeID;
        public int Count;
        /// <summary>Levels the card gives when used to improve another (0..3).</summary>
        public int GiveLevel;
    }

    public class ArmyRecord
    {
        /// <summary>0-based: the client uses an army's ID as its index in the player's army list.</summary>
        public int ID;
        public List<SquadRecord> Squads = new List<SquadRecord>();

        public SquadRecord Squad(int number) { return Squads.Find(s => s.Number == number); }
    }

    public class SquadRecord
    {
        /// <summary>1-based, as the client sends and reads it.</summary>
        public int Number;
        /// <summary>Card IDs in position order.</summary>
        public List<int> Cards = new List<int>();
    }

    /// <summary>The badge counts of the client's NotificationCounter.</summary>
    public class NotificationRecord
    {
        public int Mails;
        public int DailyTasks;
        public int DailyPremium;
        public int DailyBonuses;
        public int Achievements;
    }
}
