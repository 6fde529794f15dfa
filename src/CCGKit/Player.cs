/*
 * Holds the one client-side picture of the player: identity, session, stats, resources, reserve
 * and stash cards, armies, regions, bosses, tasks and timers, all in public fields of a single
 * instance reached through Player.Instance. PlayerStateUpdater merges a PlayerServerData and
 * touches only the parts that are not null. It overwrites stats and inventory entries in place, so
 * other objects holding them see the new values, and it rebuilds bosses, reserve, stash and
 * armies. The default army index and player id are also written to PlayerPrefs. Listeners learn of
 * changes through the DefaultArmyChanged, AvailableBossesChanged and NewNotification UnityEvents.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace CCGKit
{
    /// <summary>
    /// Sealed singleton: the private constructor stops other code from creating a second Player, so
    /// every caller shares the state behind Instance.
    /// </summary>
    public sealed class Player
    {
        private Player() { }
        
        /// <summary>
        /// Created by the static initializer before Instance is first read, so Instance never
        /// returns null.
        /// </summary>
        private static readonly Player instance = new Player();
        /// <summary>
        /// Static and shared. config returns this same object, and Region, RuntimeAchievement,
        /// RuntimeBoss and RuntimeArena read their localisation code, achievement list and card
        /// types from it.
        /// </summary>
        private static GameConfiguration _gameConfiguration = new GameConfiguration();

        public static Player Instance
        {
            get { return instance; }
        }

        public string playerName;
        public int playerId;
        public int playerWay;
        public string avatarPictire;

        public bool isLoggedIn = false;
        public string SessionId;
        public string actualServer;
        public GameConfiguration config { get{ return _gameConfiguration;}}
        /// <summary>
        /// These start at 1 and 5. PlayerStateUpdater replaces them only when the server sends a
        /// positive count.
        /// </summary>
        public int ArmiesAmount = 1, MaxArmies = 5;
        public Notification Notification = new Notification();


        /// <summary>
        /// Written only by SetDefaultArmy, which also stores it in PlayerPrefs under "defaultArmy".
        /// </summary>
        public int defaultArmyIndex { get; private set; }
        

        public List<RuntimeCard> cardsInReserv = new List<RuntimeCard>();

        public List<RuntimeResource> cardsInStash = new List<RuntimeResource>();

        public List<Pack> SummonPacks = new List<Pack>();

        public List<Army> Armies = new List<Army>();
        /// <summary>
        /// Returns the army at defaultArmyIndex if that army has at least one squad with a member.
        /// Otherwise it returns the first army in Armies that has such a squad, or null if none
        /// does. Example: if index 2 points at an army whose squads are all empty, the first
        /// non-empty army is returned instead.
        /// </summary>
        public Army defaultArmy
        {
            get
            {
                if (Armies[defaultArmyIndex] == null || Armies[defaultArmyIndex].armySquads.Find(x=>x.squadMembers.Count > 0) == null)
                {
                    return Armies.Find(x=>x.armySquads.Find(x1=>x1.squadMembers.Count > 0) != null);
                }

                return Armies[defaultArmyIndex];
            }
        }
        
        /// <summary>
        /// Keyed by stat name or server stat type. AddStat uses the current Count as statId, so ids
        /// follow insertion order from 0.
        /// </summary>
        public Dictionary<string, Stat> namedStats = new Dictionary<string, Stat>();
        /// <summary>
        /// Keyed by server resource Type. PlayerStateUpdater changes the Amount stat of an existing
        /// entry instead of replacing it, so references held elsewhere, such as an arena's Items,
        /// stay current.
        /// </summary>
        public Dictionary<string, RuntimeResource> namedResources = new Dictionary<string, RuntimeResource>();

        /// <summary>
        /// Replaces the whole stash with resources built from string-form server records.
        /// </summary>
        public void UpdateStash(List<StashCardString> stashCards)
        {
            cardsInStash.Clear();
            foreach (StashCardString card in stashCards)
            {
                cardsInStash.Add(new RuntimeResource(card));
            }

            // Comparing x1 with x reverses the order, giving rarity from highest to lowest. Sort
            // is not stable, so cards of equal rarity can come out in any order.
            cardsInStash.Sort((x , x1) => x1.cardType.Rarity.CompareTo(x.cardType.Rarity));
        }
        
        /// <summary>
        /// Typed counterpart of the overload above, with the same clear, convert and
        /// rarity-descending sort.
        /// </summary>
        public void UpdateStash(List<StashCard> stashCards)
        {
            cardsInStash.Clear();
            foreach (StashCard card in stashCards)
            {
                cardsInStash.Add(new RuntimeResource(card));
            }
            
            cardsInStash.Sort((x , x1) => x1.cardType.Rarity.CompareTo(x.cardType.Rarity));
        }

        public List<Region> AvailableRegions = new List<Region>();

        /// <summary>
        /// Replaces all regions with ones built from string records. Their constructor parses ID,
        /// availability and event time and leaves locations and offers empty.
        /// </summary>
        public void UpdateAvailebleRegions(List<StringRegion> regions)
        {
            AvailableRegions.Clear();
            foreach (var region in regions)
            {
                AvailableRegions.Add(new Region(region));
            }
        }
        /// <summary>
        /// Replaces all regions with fully built ones, including locations sorted by ID and shop
        /// offers.
        /// </summary>
        public void UpdateAvailebleRegions(List<RegionData> regions)
        {
            AvailableRegions.Clear();
            foreach (var region in regions)
            {
                AvailableRegions.Add(new Region(region));
            }
        }

        public List<RuntimeAchievement> Achievments = new List<RuntimeAchievement>();

        public DailyTaskString CurrentDailyBonus = new DailyTaskString();
        public DailyTaskString CurrentDailyPremium = new DailyTaskString();

        public List<DailyTaskString> CurrentDailyTasks = new List<DailyTaskString>();

        public List<RuntimeArena> AvailableArenas = new List<RuntimeArena>();

        public List<RuntimeBoss> AvailableBosses = new List<RuntimeBoss>();

        public List<RuntimeTimer> Timers = new List<RuntimeTimer>();

        /// <summary>
        /// Adds a local stat. Dictionary.Add throws ArgumentException if the name already exists,
        /// whereas PlayerStateUpdater overwrites existing stats.
        /// </summary>
        public void AddStat(string name, int value, int minValue = 0, int maxValue = int.MaxValue)
        {
            Stat newStat = new Stat(false);

            newStat.name = name;
            newStat.baseValue = value;
            newStat.minValue = minValue;
            newStat.maxValue = maxValue;
            newStat.statId = namedStats.Count;
            namedStats.Add(name, newStat);
        }

       

        /// <summary>
        /// Rebuilds the reserve in groups by Rarity, from 6 down to 1. Within each group, cards run
        /// by LEVEL descending and then CardTypeId descending. Cards with a Rarity outside 1..6 are
        /// not added. Each card needs Rarity and LEVEL stats, or the indexer throws
        /// KeyNotFoundException. Example: a rarity 6 level 3 card comes before a rarity 6 level 1
        /// card, and both come before any rarity 5 card.
        /// </summary>
        private void UpdateReserv(List<UniqueCardData> reservCards)
        {
         

            Debug.Log($"Loaded reserv With {reservCards.Count} Cards");
            cardsInReserv.Clear();
            List<RuntimeCard> unpackCard = new List<RuntimeCard>();
            foreach (UniqueCardData card in reservCards)
            {
                unpackCard.Add(new RuntimeCard(card));
            }
          

            for (int i = 6; i >= 1; i--)
            {
                List<RuntimeCard> rare = unpackCard.FindAll(x => x.namedStats["Rarity"].baseValue == i);
                
                // The first sort orders by CardTypeId descending; List.Sort is not stable, so the
                // second sort, by LEVEL descending, falls back on CardTypeId for equal levels.
                rare.Sort((x , x1) => x1.CardTypeId.CompareTo(x.CardTypeId)); 
                rare.Sort((x , x1) => x1.namedStats["LEVEL"].baseValue != x.namedStats["LEVEL"].baseValue ? x1.namedStats["LEVEL"].baseValue.CompareTo(x.namedStats["LEVEL"].baseValue) : x1.CardTypeId.CompareTo(x.CardTypeId));

                foreach (RuntimeCard runtimeCard in rare)
                {
                    cardsInReserv.Add(runtimeCard);
                }
            }
        }

        /// <summary>
        /// Replaces Armies with new Army objects; defaultArmyIndex is not touched here.
        /// </summary>
        private void UpdateAllArmies(List<ArmyData> armies)
        {
            Armies.Clear();
            foreach (ArmyData armyData in armies)
            {
                Armies.Add(new Army(armyData));
            }
        }

        public UnityEvent DefaultArmyChanged = new UnityEvent();
        /// <summary>
        /// Stores the index and saves it to PlayerPrefs before firing DefaultArmyChanged, so
        /// listeners that read defaultArmy already see the new index.
        /// </summary>
        public void SetDefaultArmy(int index)
        {
            defaultArmyIndex = index;
            PlayerPrefs.SetInt("defaultArmy", defaultArmyIndex);
            PlayerPrefs.Save();
            DefaultArmyChanged.Invoke();
        }



        /// <summary>
        /// Persists the id under "PlayerID" and saves PlayerPrefs immediately.
        /// </summary>
        public void SetPlayerID(int id)
        {
            playerId = id;
            PlayerPrefs.SetInt("PlayerID", playerId);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Copies the reserve, then for each member of each squad in the army removes the first
        /// copied card with the same Id. A member not in the reserve makes Find return null, so
        /// nothing is removed for it. cardsInReserv itself is left unchanged.
        /// </summary>
        public List<RuntimeCard> GetReserveWithoutArmy(Army army)
        {
            List<RuntimeCard> reserve = new List<RuntimeCard>();
            reserve.AddRange(cardsInReserv);
            foreach (RuntimeSquad squad in army.armySquads)
            {
                foreach (RuntimeCard member in squad.squadMembers)
                {
                    reserve.Remove(reserve.Find(x => x.Id == member.Id));
                }
            }
            
            return reserve;
        }

        /// <summary>
        /// True only when both the region and the location inside it exist and are marked
        /// Available. An unknown id at either level gives false.
        /// </summary>
        public bool IsLocationAvailable(int regionID, int LocationID)
        {
            Region region = Player.Instance.AvailableRegions.Find(x => x.ID == regionID);
            if (region == null || !region.Available) { return false; }

            Location location = region.Locations.Find(x => x.ID == LocationID);
            if (location != null && location.Available) { return true; }

            return false;
        }

        /// <summary>
        /// Takes the last available region in list order and that region's last available location,
        /// and returns (region ID, location ID). Locations are sorted by ID in Region, so the
        /// location part is the highest available ID. The region part follows the order the server
        /// sent.
        /// </summary>
        public Tuple<int, int>  GetMaxAvailableLocation()
        {
           Region maxAvailableRegion = AvailableRegions.FindLast(x => x.Available);
           Location maxAvailableLocation = maxAvailableRegion.Locations.FindLast(x => x.Available);
            return new Tuple<int, int>(maxAvailableRegion.ID, maxAvailableLocation.ID);

        }

        /// <summary>
        /// Upserts a timer by id. The first call creates a RuntimeTimer; later calls only change
        /// TimeRemain, so code holding the timer object sees the update.
        /// </summary>
        public void UpdateTimer(string id, long value)
        {
            RuntimeTimer timer = Timers.Find(x => x.ID == id);
            if (timer == null)
            {
                
                Timers.Add(new RuntimeTimer(value, id));
            }
            else
            {
                timer.TimeRemain = value;
            }
        }

        public void PlayerStateUpdater(PlayerServerData data)
        {
            if (data == null)
                return;
            
            if (data.Stats != null)
            {
                foreach (var stat in data.Stats)
                {
                    // These four stat types carry times, so besides being stored as stats they
                    // also feed a timer named by the stat type.
                    if (stat.type == "ENDURANCE_RECOVERY_TIME" || stat.type == "FATIGUE_RECOVERY_TIME" ||
                        stat.type == "ARENA_SERIES_BONUS_EXPIRED" || stat.type == "BLESSED_TIME")
                    {
                        UpdateTimer(stat.type, stat.baseValue);
                    }

                    // New stat types are added. Known ones are overwritten in place so existing
                    // references stay valid.
                    if(!Instance.namedStats.ContainsKey(stat.type)) {
                        Stat newStat = new Stat(stat);   
                        Instance.namedStats.Add(stat.type , newStat);
                    } else {
                        Stat statOld = Instance.namedStats[stat.type];

                        statOld.baseValue = stat.baseValue;
                        statOld.minValue = stat.minValue;
                        statOld.maxValue = stat.maxValue;

                        statOld.AddModifier(new Modifier(0, 0));
                    }
                }
            }

            // An existing resource keeps its object and only its Amount value and bounds change. A
            // new type gets a new RuntimeResource.
            if(data.Inventory != null &&  data.Inventory.Count > 0) {
                foreach (var resourceData in data.Inventory) {
                    if(Instance.namedResources.ContainsKey(resourceData.Type))
                    {
                        Debug.Log($"Updating Item : {resourceData.Type}");
                        
                        Instance.namedResources[resourceData.Type].namedStats["Amount"].baseValue = resourceData.Amount.baseValue;
                        Instance.namedResources[resourceData.Type].namedStats["Amount"].minValue = resourceData.Amount.minValue;
                        Instance.namedResources[resourceData.Type].namedStats["Amount"].maxValue = resourceData.Amount.maxValue;
                    }
                    else
                    {
                        Instance.namedResources.Add(resourceData.Type, new RuntimeResource(resourceData));
                    }
                }
            }

            if (data.Bosses != null)
            {
                // AvailableBosses gets a new list object instead of being cleared, so code holding
                // the previous list does not see the new bosses. Listeners should re-read
                // AvailableBosses when AvailableBossesChanged fires.
                AvailableBosses = new List<RuntimeBoss>();
                foreach (var boss in data.Bosses)
                {
                    AvailableBosses.Add(new RuntimeBoss(boss));
                }
                AvailableBossesChanged.Invoke();
            }
            
            // Zero or negative counts are treated as not sent and leave the current limits.
            if (data.MaxArmiesCount > 0)
            {
                Instance.ArmiesAmount = data.MaxArmiesCount;
            }

            if (data.MaxArmiesCountTotal > 0)
            {
                Instance.MaxArmies = data.MaxArmiesCountTotal;
            }
            
            if(data.Reserve != null)
            {
                UpdateReserv(data.Reserve);
            }

            if(data.Stash != null)
            {
                Debug.Log("WE HAVE STASH!");
                UpdateStash(data.Stash);
            }

            if(data.Armies != null)
            {
                UpdateAllArmies(data.Armies);
            }

            if (data.Notification != null)
            {
                Notification.Mails = data.Notification.Mails;
                Notification.Achievements = data.Notification.Achievements;
                // DailyTasks holds the combined count; for example 2 tasks, 1 bonus and 0 premium
                // gives 3.
                Notification.DailyTasks = data.Notification.DailyTasks +
                                          data.Notification.DailyBonuses + data.Notification.DailyPremium;
                NewNotification.Invoke();
            }
        }



        public UnityEvent comicsComplete = new UnityEvent();
        /// <summary>
        /// AvailableBossesChanged and NewNotification are raised by PlayerStateUpdater after their
        /// data has been replaced.
        /// </summary>
        public UnityEvent AvailableBossesChanged = new UnityEvent();
        public UnityEvent NewNotification = new UnityEvent();
    }


    /// <summary>
    /// Notification counts copied from the server by PlayerStateUpdater.
    /// </summary>
    public class Notification
    {
        public int Mails;
        public int DailyTasks;
        public int Achievements;
    }
}
