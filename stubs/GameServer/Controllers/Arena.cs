// Stand-in of the game's server: the arenas (api/ShowArenas, /api/ShowArenaSingle, /api/RefreshArena) and the arena side of /api/StartBattleArena.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>The player's standing in each current arena it has been shown.</summary>
        public List<ArenaStanding> ArenaStandings = new List<ArenaStanding>();
    }

    public partial class Store
    {
        List<ArenaInfo> arenas;

        /// <summary>The arenas of data/arenas.json; each ends RemainingTime seconds after they are first read.</summary>
        public List<ArenaInfo> Arenas
        {
            get
            {
                if (arenas == null)
                {
                    arenas = Data.Read("arenas.json").ToObject<List<ArenaInfo>>();
                    foreach (ArenaInfo arena in arenas) arena.EndsAt = Now.AddSeconds(arena.RemainingTime);
                }
                return arenas;
            }
        }
    }

    public class ArenaStanding
    {
        public int ArenaID;
        public bool Participate;
        public int Power, Wins, Losses, Series;
        /// <summary>Where the player's enemies start among the arena's fighters (strongest first); a refresh moves it on.</summary>
        public int Offset;
        /// <summary>Enemies fought since the last refresh: fighter id -> EnemyState (WIN, LOSE).</summary>
        public Dictionary<int, string> Results = new Dictionary<int, string>();
    }

    /// <summary>An arena of data/arenas.json: the client's ArenaData fields, its rewards (as type and count) and its fighters.</summary>
    public class ArenaInfo
    {
        public int ArenaID, BattleCost, RefreshCost, MinLevel, MaxLevel, BestPrize;
        public bool IsPast;
        public string ArenaName, ArenaDescription, BattleForItem;
        public long RemainingTime;
        public JArray PowerRewards, PositionRewards;
        public List<ArenaFighter> Fighters;
        public DateTime EndsAt;
    }

    public class ArenaFighter
    {
        public int Id, Power, Attack, Health;
        public string Name, Avatar;
        public int PowerForWin { get { return 10 + Power / 10; } }
    }

    public partial class Controllers
    {
        const int ArenaEnemyCount = 3;

        /// <summary>The current arena of the request's arenaID.</summary>
        static ArenaInfo CurrentArena(Call call)
        {
            return call.Store.Arenas.Find(a => !a.IsPast && a.ArenaID == call.Int("arenaID")) ?? throw call.Fail("ARENA_NOT_FOUND", "There is no such arena.");
        }

        /// <summary>The player's standing in a current arena (made on first sight); a past arena's is blank.</summary>
        static ArenaStanding ArenaStandingOf(PlayerRecord player, ArenaInfo arena)
        {
            if (arena.IsPast) return new ArenaStanding();
            ArenaStanding standing = player.ArenaStandings.Find(s => s.ArenaID == arena.ArenaID);
            if (standing == null) player.ArenaStandings.Add(standing = new ArenaStanding { ArenaID = arena.ArenaID });
            return standing;
        }

        /// <summary>Everyone ranked in the arena, best first: its fighters and the players taking part in it.</summary>
        static List<(int Id, string Name, string Avatar, int Power)> Ranking(Call call, ArenaInfo arena)
        {
            var players = call.Store.Players.Values.Where(p => !arena.IsPast && p.ArenaStandings.Any(s => s.ArenaID == arena.ArenaID && s.Participate));
            return arena.Fighters.Select(f => (f.Id, f.Name, f.Avatar, f.Power))
                .Concat(players.Select(p => (p.PlayerId, p.Name, p.Avatar, p.ArenaStandings.Find(s => s.ArenaID == arena.ArenaID).Power)))
                .OrderByDescending(m => m.Power).ToList();
        }

        static List<ArenaFighter> Enemies(ArenaInfo arena, ArenaStanding standing)
        {
            if (arena.IsPast) return new List<ArenaFighter>();
            var fighters = arena.Fighters.OrderByDescending(f => f.Power).ToList();
            return Enumerable.Range(0, Math.Min(ArenaEnemyCount, fighters.Count)).Select(i => fighters[(standing.Offset + i) % fighters.Count]).ToList();
        }

        static JArray ArenaRewards(JArray tiers)
        {
            return new JArray(tiers.Select(tier =>
            {
                var copy = (JObject)tier.DeepClone();
                copy["Rewards"] = new JArray(tier["Rewards"].Select(r => PlayerState.Resource((string)r["Type"], (int)r["Count"], (int?)r["CardTypeID"] ?? 0)));
                return copy;
            }));
        }

        /// <summary>The client's ArenaData of the arena, with the player's ArenaPlayerState and, when asked, the ranked Members.</summary>
        static JObject ArenaJson(Call call, PlayerRecord player, ArenaInfo arena, bool withMembers)
        {
            ArenaStanding standing = ArenaStandingOf(player, arena);
            var ranking = Ranking(call, arena);
            int items = player.Resource(arena.BattleForItem);
            JToken nearest = arena.PowerRewards.FirstOrDefault(r => (int)r["Count"] > standing.Power);
            JObject json = new JObject
            {
                ["ArenaID"] = arena.ArenaID,
                ["IsPast"] = arena.IsPast,
                ["ArenaName"] = arena.ArenaName,
                ["ArenaDescription"] = arena.ArenaDescription,
                ["ArenaMembersCount"] = ranking.Count,
                ["BattleForItem"] = arena.BattleForItem,
                ["BattleCost"] = arena.BattleCost,
                ["RefreshCost"] = arena.RefreshCost,
                ["RemainingTime"] = (long)Math.Max(0, (arena.EndsAt - call.Store.Now).TotalSeconds),
                ["MinLevel"] = arena.MinLevel,
                ["MaxLevel"] = arena.MaxLevel,
                ["PlayerState"] = new JObject
                {
                    ["Participate"] = standing.Participate,
                    ["Power"] = standing.Power,
                    ["Place"] = ranking.FindIndex(m => m.Id == player.PlayerId) + 1,
                    ["CanPay"] = items >= arena.BattleCost,
                    ["ItemsCount"] = items,
                    ["Wins"] = standing.Wins,
                    ["Losses"] = standing.Losses,
                    ["Series"] = standing.Series,
                    ["SeriesBonusItemCount"] = player.Resource("Seria bonus"),
                    ["NearestReward"] = new JObject
                    {
                        ["Count"] = nearest == null ? 0 : (int)nearest["Count"] - standing.Power,
                        ["Rewards"] = nearest == null ? new JArray() : ArenaRewards(new JArray(nearest))[0]["Rewards"],
                    },
                    ["Enemies"] = new JArray(Enemies(arena, standing).Select(f => new JObject
                    {
                        ["Name"] = f.Name,
                        ["Image"] = f.Avatar,
                        ["Type"] = "A",
                        ["Id"] = f.Id,
                        ["State"] = standing.Results.TryGetValue(f.Id, out string state) ? state : "NEW",
                        ["Attack"] = f.Attack,
                        ["Health"] = f.Health,
                        ["powerForWin"] = f.PowerForWin,
                        ["Rank"] = ranking.FindIndex(m => m.Id == f.Id) + 1,
                    })),
                },
                ["Rewards"] = new JObject
                {
                    ["BestPrize"] = new JObject { ["CardTypeID"] = arena.BestPrize },
                    ["PowerRewards"] = ArenaRewards(arena.PowerRewards),
                    ["PositionRewards"] = ArenaRewards(arena.PositionRewards),
                },
            };
            if (withMembers)
                json["Members"] = new JArray(ranking.Select((m, i) => new JObject
                {
                    ["Position"] = i + 1,
                    ["MemberName"] = m.Name,
                    ["MemberID"] = m.Id,
                    ["MemberAvatar"] = new JObject { ["available"] = true, ["graphicPartName"] = m.Avatar, ["graphicPartNamePath"] = "" },
                    ["ScoreResource"] = PlayerState.Resource(arena.BattleForItem, m.Power),
                }));
            return json;
        }

        /// <summary>SimpleData -> ShowArenasResponse: every arena of data/arenas.json, current and past, with the player's state in each.</summary>
        [Controller("api/ShowArenas")]
        JObject ShowArenas(Call call)
        {
            PlayerRecord player = call.Player;
            JObject answer = call.Ok(player);
            answer["Arenas"] = new JArray(call.Store.Arenas.Select(a => ArenaJson(call, player, a, false)));
            return answer;
        }

        /// <summary>ArenaRefreshRequest {arenaID, isPast} -> ShowArenasResponse with that arena and its members ranked.</summary>
        [Controller("api/ShowArenaSingle")]
        JObject ShowArenaSingle(Call call)
        {
            ArenaInfo arena = call.Store.Arenas.Find(a => a.ArenaID == call.Int("arenaID") && a.IsPast == call.Bool("isPast")) ?? throw call.Fail("ARENA_NOT_FOUND", "There is no such arena.");
            JObject answer = call.Ok(call.Player);
            answer["Arenas"] = new JArray(ArenaJson(call, call.Player, arena, true));
            return answer;
        }

        /// <summary>ArenaRefreshRequest {arenaID} -> ArenaRefreshRespone: new enemies in the current arena for RefreshCost Premium money.</summary>
        [Controller("api/RefreshArena")]
        JObject RefreshArena(Call call)
        {
            PlayerRecord player = call.Player;
            ArenaInfo arena = CurrentArena(call);
            if (player.Resource("Premium money") < arena.RefreshCost)
                throw call.Fail("NOT_ENOUGH_PREMIUM", "Not enough Premium money to refresh the enemies.");
            player.Resources["Premium money"] -= arena.RefreshCost;
            ArenaStanding standing = ArenaStandingOf(player, arena);
            standing.Offset += ArenaEnemyCount;
            standing.Results.Clear();
            JObject answer = call.Ok(player);
            answer["Arena"] = ArenaJson(call, player, arena, false);
            return answer;
        }

        /// <summary>
        /// The enemy of an arena fight (ArenaBattleRequest arenaID, enemyID) for CheckBattle.do and
        /// /api/StartBattleArena: one of the player's enemies in that current arena not fought since
        /// the last refresh, the player holding the fight's cost; otherwise an error answer.
        /// </summary>
        internal static ArenaFighter ArenaEnemy(Call call)
        {
            ArenaInfo arena = CurrentArena(call);
            ArenaStanding standing = ArenaStandingOf(call.Player, arena);
            ArenaFighter enemy = Enemies(arena, standing).Find(f => f.Id == call.Int("enemyID"));
            if (enemy == null || standing.Results.ContainsKey(enemy.Id))
                throw call.Fail("ARENA_ENEMY_NOT_FOUND", "This enemy cannot be fought now.");
            if (call.Player.Resource(arena.BattleForItem) < arena.BattleCost)
                throw call.Fail("NOT_ENOUGH_ITEMS", "Not enough " + arena.BattleForItem + " to fight.");
            return enemy;
        }

        /// <summary>
        /// The arena side of /api/StartBattleArena once the fight is worked out: spends its cost,
        /// records the result (a win adds the enemy's powerForWin) and answers the player's
        /// ArenaPlayerState for BattleData.PlayerState.
        /// </summary>
        internal static JToken ArenaFought(Call call, bool won)
        {
            ArenaFighter enemy = ArenaEnemy(call);
            ArenaInfo arena = CurrentArena(call);
            PlayerRecord player = call.Player;
            ArenaStanding standing = ArenaStandingOf(player, arena);
            player.Resources[arena.BattleForItem] -= arena.BattleCost;
            standing.Participate = true;
            standing.Results[enemy.Id] = won ? "WIN" : "LOSE";
            if (won)
            {
                standing.Power += enemy.PowerForWin;
                standing.Wins++;
                standing.Series++;
            }
            else
            {
                standing.Losses++;
                standing.Series = 0;
            }
            return ArenaJson(call, player, arena, false)["PlayerState"];
        }
    }
}
