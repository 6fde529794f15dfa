// Stand-in of the game's server: City's badges (the client's NotificationCounter), counted from the mail, achievements and daily rewards as their controllers keep them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    public partial class Controllers
    {
        /// <summary>Unread inbox mail, achievements done and not taken, the daily and (while bought) premium bonuses and done daily tasks not yet taken today.</summary>
        public static void Badges(Call call, PlayerRecord player)
        {
            DateTime now = call.Store.Now;
            player.NewDay(now);
            player.Notification.Mails = player.Mail?.Inbox.Count(m => !m.Readed) ?? 0;
            player.Notification.Achievements = call.Game.AchievementsJson.Count(a => !player.AchievementsObtained.Contains((int)a["ID"]) && AchievementProgress(player, a) >= (int)a["Count"]);
            player.Notification.DailyBonuses = player.DailyTaken.Contains("B") ? 0 : 1;
            player.Notification.DailyPremium = player.PremiumUntil > now && !player.DailyTaken.Contains("P") ? 1 : 0;
            player.Notification.DailyTasks = call.Game.Seed("daily.json")["Tasks"].Count(t => !player.DailyTaken.Contains("T" + t["id"])
                && player.DeedsToday.GetValueOrDefault((string)t["Deed"]) >= (int)t["totalCount"]);
        }
    }
}
