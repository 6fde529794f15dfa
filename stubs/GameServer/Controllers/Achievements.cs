// Stand-in of the game's server: achievements (data/achievements.json) and daily bonuses and tasks (data/daily.json), over the player's deeds.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>The player's deeds by kind (WIN_BATTLES, RECRUIT_CARDS, SEND_MAIL...): all time, and on the day DeedsDay.</summary>
        public Dictionary<string, int> Deeds = new Dictionary<string, int>();
        public Dictionary<string, int> DeedsToday = new Dictionary<string, int>();
        public DateTime DeedsDay;
        /// <summary>Daily rewards taken on DeedsDay: "B" (daily bonus), "P" (premium bonus), "T" + a task's id.</summary>
        public HashSet<string> DailyTaken = new HashSet<string>();
        public HashSet<int> AchievementsObtained = new HashSet<int>();
        /// <summary>Days in a row the daily bonus was taken, the last on LastDailyBonus.</summary>
        public int DailyBonusStreak;
        public DateTime? LastDailyBonus;

        /// <summary>Counts a deed (the jobs that do them call this): player.Did("WIN_BATTLES", store.Now).</summary>
        public void Did(string deed, DateTime now)
        {
            NewDay(now);
            Deeds[deed] = Deeds.GetValueOrDefault(deed) + 1;
            DeedsToday[deed] = DeedsToday.GetValueOrDefault(deed) + 1;
        }

        public void NewDay(DateTime now)
        {
            if (DeedsDay == now.Date) return;
            DeedsDay = now.Date;
            DeedsToday.Clear();
            DailyTaken.Clear();
        }
    }

    public partial class Controllers
    {
        /// <summary>
        /// SimpleData -> AchievementsResponse: of each chain (achievements of one Type), the first
        /// step not yet obtained (the last one once all are), with the player's progress.
        /// </summary>
        [Controller("ShowAchievements.do")]
        JObject ShowAchievements(Call call)
        {
            PlayerRecord player = call.Player;
            JObject answer = call.Ok();
            answer["Achievements"] = new JArray(call.Game.AchievementsJson.GroupBy(a => (string)a["Type"]).Select(chain =>
            {
                var steps = chain.OrderBy(a => (int)a["Level"]).ToList();
                JToken a = steps.FirstOrDefault(s => !player.AchievementsObtained.Contains((int)s["ID"])) ?? steps.Last();
                return new JObject
                {
                    ["id"] = a["ID"].ToString(),
                    ["graphicPartName"] = a["GraphicPartName"],
                    ["name"] = a["Name"]["EN"],
                    ["description"] = a["Description"]["EN"],
                    ["mark"] = a["Mark"],
                    ["additionIntData"] = a["AdditionIntData"].ToString(),
                    ["progress"] = AchievementProgress(player, a).ToString(),
                    ["needed"] = a["Count"].ToString(),
                    ["obtained"] = player.AchievementsObtained.Contains((int)a["ID"]) ? "true" : "false",
                    ["chain"] = chain.Key,
                    ["Rewards"] = a["Rewards"].DeepClone(),
                };
            }));
            return answer;
        }

        /// <summary>ObtainAchievmentRequest -> EmptyResponseOld with ObtainedRewards: once, when the progress has reached the achievement's Count.</summary>
        [Controller("ObtainAchievementReward.do")]
        JObject ObtainAchievementReward(Call call)
        {
            PlayerRecord player = call.Player;
            int id = call.Int("achievementID");
            JToken a = call.Game.AchievementsJson.FirstOrDefault(x => (int)x["ID"] == id) ?? throw call.Fail("UNKNOWN_ACHIEVEMENT", "There is no such achievement.");
            if (player.AchievementsObtained.Contains(id)) throw call.Fail("REWARD_TAKEN", "This reward has already been taken.");
            if (AchievementProgress(player, a) < (int)a["Count"]) throw call.Fail("NOT_EARNED", "This achievement is not done yet.");
            player.AchievementsObtained.Add(id);
            return Rewarded(call, player, a["Rewards"]);
        }

        /// <summary>
        /// SimpleData -> DailyBonusesResponse: the daily bonus of the day in the player's streak,
        /// the premium bonus (its ObtainedRewards null while none is bought in the shop), and the
        /// tasks with the player's deeds of the day. Times are the seconds left of the stand-in
        /// clock's day.
        /// </summary>
        [Controller("ShowDailyTasks.do")]
        JObject ShowDailyTasks(Call call)
        {
            PlayerRecord player = call.Player;
            DateTime now = call.Store.Now;
            player.NewDay(now);
            string left = ((long)(now.Date.AddDays(1) - now).TotalSeconds).ToString();
            bool premium = player.PremiumUntil > now;
            JObject answer = call.Ok();
            answer["DailyBonuses"] = new JObject
            {
                ["typeOfDailyBonus"] = "B",
                ["dayNumber"] = DailyBonusDay(player, now).ToString(),
                ["daysLeft"] = premium ? Math.Ceiling((player.PremiumUntil.Value - now).TotalDays).ToString() : "0",
                ["remainingTime"] = left,
                ["obtained"] = player.DailyTaken.Contains("B") ? "true" : "false",
                ["Rewards"] = new JArray(DailyBonusRewards(call, player, now).Select(r => Shown(call, player, r))),
            };
            answer["PremiumBonuses"] = new JObject
            {
                ["typeOfDailyBonus"] = "P",
                ["remainingTime"] = left,
                ["obtained"] = player.DailyTaken.Contains("P") ? "true" : "false",
                ["ObtainedRewards"] = premium ? new JArray(call.Game.Seed("daily.json")["Premium"].Select(r => Shown(call, player, r))) : null,
            };
            answer["Tasks"] = new JArray(call.Game.Seed("daily.json")["Tasks"].Select(t => new JObject
            {
                ["id"] = t["id"].ToString(),
                ["name"] = t["name"],
                ["description"] = t["description"],
                ["level"] = t["level"].ToString(),
                ["totalCount"] = t["totalCount"].ToString(),
                ["count"] = Math.Min(player.DeedsToday.GetValueOrDefault((string)t["Deed"]), (int)t["totalCount"]).ToString(),
                ["obtained"] = player.DailyTaken.Contains("T" + t["id"]) ? "true" : "false",
                ["RemainingTime"] = left,
                ["Rewards"] = new JArray(t["Rewards"].Select(r => Shown(call, player, r))),
            }));
            return answer;
        }

        /// <summary>ObtainBonusesRequest -> EmptyResponseOld with ObtainedRewards: the daily bonus ("B") or, while bought, the premium one ("P"), once a day.</summary>
        [Controller("ObtainDailyBonus.do")]
        JObject ObtainDailyBonus(Call call)
        {
            PlayerRecord player = call.Player;
            DateTime now = call.Store.Now;
            player.NewDay(now);
            string type = call.Str("typeOfDailyBonus");
            if (type != "B" && !(type == "P" && player.PremiumUntil > now)) throw call.Fail("NO_SUCH_BONUS", "This bonus is not yours to take.");
            if (!player.DailyTaken.Add(type)) throw call.Fail("REWARD_TAKEN", "This reward has already been taken today.");
            if (type == "P") return Rewarded(call, player, call.Game.Seed("daily.json")["Premium"]);
            JToken rewards = DailyBonusRewards(call, player, now);
            player.DailyBonusStreak = DailyBonusDay(player, now);
            player.LastDailyBonus = now.Date;
            return Rewarded(call, player, rewards);
        }

        /// <summary>ObtainBonusesRequest (taskID) -> EmptyResponseOld with ObtainedRewards: once a day, when the task's deeds of the day are done.</summary>
        [Controller("ObtainDailyTaskReward.do")]
        JObject ObtainDailyTaskReward(Call call)
        {
            PlayerRecord player = call.Player;
            player.NewDay(call.Store.Now);
            JToken task = call.Game.Seed("daily.json")["Tasks"].FirstOrDefault(t => t["id"].ToString() == call.Str("taskID")) ?? throw call.Fail("UNKNOWN_TASK", "There is no such task.");
            if (player.DeedsToday.GetValueOrDefault((string)task["Deed"]) < (int)task["totalCount"]) throw call.Fail("NOT_EARNED", "This task is not done yet.");
            if (!player.DailyTaken.Add("T" + task["id"])) throw call.Fail("REWARD_TAKEN", "This reward has already been taken today.");
            return Rewarded(call, player, task["Rewards"]);
        }

        static JObject Rewarded(Call call, PlayerRecord player, JToken rewards)
        {
            JObject answer = call.Ok();
            answer["ObtainedRewards"] = new JArray(rewards.Select(r => Give(call, player, r)).ToList());
            return answer;
        }

        static int AchievementProgress(PlayerRecord player, JToken a)
        {
            return (string)a["Type"] == "REACH_LEVEL" ? (player.Stat("LEVEL").Value >= (int)a["AdditionIntData"] ? 1 : 0) : player.Deeds.GetValueOrDefault((string)a["Type"]);
        }

        /// <summary>The day of the streak whose bonus is (or was, once taken) today's.</summary>
        static int DailyBonusDay(PlayerRecord player, DateTime now)
        {
            if (player.LastDailyBonus == now.Date) return player.DailyBonusStreak;
            return player.LastDailyBonus == now.Date.AddDays(-1) ? player.DailyBonusStreak + 1 : 1;
        }

        static JToken DailyBonusRewards(Call call, PlayerRecord player, DateTime now)
        {
            var days = (JArray)call.Game.Seed("daily.json")["Days"];
            return days[(DailyBonusDay(player, now) - 1) % days.Count];
        }
    }
}
