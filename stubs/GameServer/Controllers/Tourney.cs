// Stand-in of the game's server: the tournament (ShowInfoTourney.do, ShowMembersTourney.do, ShowScheduleTourney.do, ChangeArmyTourney.do).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class Store
    {
        TourneyInfo tourney;

        /// <summary>The tournament of data/tourney.json; its Round (the last round played) may move on.</summary>
        public TourneyInfo Tourney { get { return tourney ??= Data.Read("tourney.json").ToObject<TourneyInfo>(); } }
    }

    public partial class PlayerRecord
    {
        /// <summary>The army chosen for a coming tournament round (round -> army ID); other rounds are fought with DefaultArmy.</summary>
        public Dictionary<int, int> TourneyArmies = new Dictionary<int, int>();
    }

    /// <summary>The tournament: divisions of groups whose members meet each other once, a round a day. The player plays in PlayerDivision/PlayerGroup.</summary>
    public class TourneyInfo
    {
        public int Round, LastRound, PlayerDivision, PlayerGroup;
        public List<TourneyGroup> Groups;
    }

    public class TourneyGroup
    {
        public int Division, Group;
        public List<TourneyMember> Members;
    }

    /// <summary>A member of a group: a seed member with its Power, or the player (whose power is its army's attack and health).</summary>
    public class TourneyMember
    {
        public string Name;
        public int Power;
        public PlayerRecord Player;
    }

    public partial class Controllers
    {
        /// <summary>The members of a group, the player among them in its own group.</summary>
        static List<TourneyMember> TourneyMembers(Call call, int division, int group)
        {
            TourneyInfo tourney = call.Store.Tourney;
            var members = tourney.Groups.Find(g => g.Division == division && g.Group == group)?.Members.ToList() ?? new List<TourneyMember>();
            if (division == tourney.PlayerDivision && group == tourney.PlayerGroup)
                members.Add(new TourneyMember { Name = call.Player.Name, Player = call.Player });
            return members;
        }

        /// <summary>The group's matches round by round: the first member stays, the others turn one place a round.</summary>
        static List<(int Round, TourneyMember First, TourneyMember Second)> TourneyMatches(Call call, List<TourneyMember> members)
        {
            var matches = new List<(int, TourneyMember, TourneyMember)>();
            var others = members.Skip(1).ToList();
            for (int round = 1; round <= call.Store.Tourney.LastRound && others.Count > 0; round++)
            {
                int turn = (round - 1) % others.Count;
                var order = members.Take(1).Concat(others.Skip(turn)).Concat(others.Take(turn)).ToList();
                for (int i = 0; i < order.Count / 2; i++)
                    matches.Add((round, order[i], order[order.Count - 1 - i]));
            }
            return matches;
        }

        static int TourneyArmy(PlayerRecord player, int round)
        {
            return player.TourneyArmies.TryGetValue(round, out int army) ? army : player.DefaultArmy;
        }

        static int TourneyPower(TourneyMember member, int round)
        {
            if (member.Player == null) return member.Power;
            return member.Player.Army(TourneyArmy(member.Player, round)).Squads.SelectMany(s => s.Cards)
                .Select(member.Player.Card).Where(c => c != null).Sum(c => c.Attack + c.Health);
        }

        /// <summary>Whether the first member won a played match (the stronger wins; the first on a tie).</summary>
        static bool FirstWins((int Round, TourneyMember First, TourneyMember Second) match)
        {
            return TourneyPower(match.First, match.Round) >= TourneyPower(match.Second, match.Round);
        }

        /// <summary>SimpleData -> TourneyManagerResponse: the divisions, groups and rounds, where the player plays, and its armies.</summary>
        [Controller("ShowInfoTourney.do")]
        JObject ShowInfoTourney(Call call)
        {
            PlayerRecord player = call.Player;
            TourneyInfo tourney = call.Store.Tourney;
            int lastDivision = tourney.Groups.Max(g => g.Division);
            JObject answer = Answer.Ok();
            answer["LastDivision"] = lastDivision;
            answer["LastGroup"] = tourney.Groups.Count(g => g.Division == lastDivision);
            answer["LastRound"] = tourney.LastRound;
            answer["Round"] = tourney.Round;
            answer["MyDivision"] = tourney.PlayerDivision;
            answer["MyGroup"] = tourney.PlayerGroup;
            answer["MyArmies"] = new JArray(player.Armies.Where(a => a.ID < player.MaxArmiesCount).Select(a => a.ID));
            return answer;
        }

        /// <summary>TourneyInfoDataRequest {Division, Group} -> TourneyInfoDataResponse: the group's members by wins, with their played rounds (Series: 1 won, 0 lost).</summary>
        [Controller("ShowMembersTourney.do")]
        JObject ShowMembersTourney(Call call)
        {
            var members = TourneyMembers(call, call.Int("Division"), call.Int("Group"));
            var played = TourneyMatches(call, members).Where(m => m.Round <= call.Store.Tourney.Round).ToList();
            var rows = members.Select(member => new
            {
                member.Name,
                Series = played.Where(m => m.First == member || m.Second == member).Select(m => FirstWins(m) == (m.First == member) ? 1 : 0).ToList(),
            }).OrderByDescending(r => r.Series.Sum()).ToList();
            JObject answer = Answer.Ok();
            answer["Members"] = new JArray(rows.Select((r, i) => new JObject
            {
                ["Name"] = r.Name,
                ["Wins"] = r.Series.Sum(),
                ["Defeats"] = r.Series.Count - r.Series.Sum(),
                ["Position"] = i + 1,
                ["Series"] = new JArray(r.Series),
            }));
            return answer;
        }

        /// <summary>
        /// TourneyScheduleRequest {Division, Group, OnlyMy, OnlyDone} -> TourneyScheduleResponse: the
        /// group's matches by round (OnlyMy: the player's own, in its group; OnlyDone: the rounds
        /// played), each with its date, result state and, for the player's, its army.
        /// </summary>
        [Controller("ShowScheduleTourney.do")]
        JObject ShowScheduleTourney(Call call)
        {
            PlayerRecord player = call.Player;
            TourneyInfo tourney = call.Store.Tourney;
            bool onlyMy = call.Bool("OnlyMy");
            var members = onlyMy ? TourneyMembers(call, tourney.PlayerDivision, tourney.PlayerGroup) : TourneyMembers(call, call.Int("Division"), call.Int("Group"));
            var matches = TourneyMatches(call, members)
                .Where(m => (!onlyMy || m.First.Player == player || m.Second.Player == player) && (!call.Bool("OnlyDone") || m.Round <= tourney.Round));
            JObject answer = Answer.Ok();
            answer["Battles"] = new JArray(matches.Select(m =>
            {
                DateTime date = call.Store.Now.Date.AddDays(m.Round - tourney.Round);
                return new JObject
                {
                    ["Round"] = m.Round,
                    ["EnemyFirstMember"] = m.First.Name,
                    ["EnemySecondMember"] = m.Second.Name,
                    ["State"] = m.Round > tourney.Round ? "NOT_PLAYED" : FirstWins(m) ? "WIN_FIRST" : "WIN_SECOND",
                    ["Date"] = new JObject { ["year"] = date.Year, ["monthValue"] = date.Month, ["dayOfMonth"] = date.Day },
                    ["Army"] = m.First.Player == player || m.Second.Player == player ? TourneyArmy(player, m.Round) : 0,
                };
            }));
            return answer;
        }

        /// <summary>SendArmyRequest {round, army} -> SendArmyResponse: the army the player fights a coming round with.</summary>
        [Controller("ChangeArmyTourney.do")]
        JObject ChangeArmyTourney(Call call)
        {
            PlayerRecord player = call.Player;
            int round = call.Int("round"), army = call.Int("army");
            if (round <= call.Store.Tourney.Round)
                throw call.Fail("TOURNEY_ROUND_PLAYED", "Round " + round + " has already been played.");
            if (round > call.Store.Tourney.LastRound)
                throw call.Fail("TOURNEY_NO_ROUND", "There is no round " + round + ".");
            if (player.Army(army) == null || army >= player.MaxArmiesCount)
                throw call.Fail("NO_ARMY", "There is no such army.");
            player.TourneyArmies[round] = army;
            return Answer.Ok();
        }
    }
}
