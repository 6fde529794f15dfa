// Achievements and daily bonuses.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Claims an achievement and a daily bonus through a client session, setting deeds in the store
    /// under its Sync lock and reading the screen with "show". Each test checks the screen after
    /// the claim and also the Money stored, so a reward paid twice would show in the total.
    /// </summary>
    public class AchievementsTests
    {
        [Fact]
        public void EarnedAchievementIsClaimedOnce()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Sigrid");
            // Ten deeds bring the first tier to its full "10 / 10".
            lock (server.Store.Sync) server.Store.PlayerByName("Sigrid").Deeds["WIN_BATTLES"] = 10;
            game.Send("call CityScene.OnAchievmentsClick");
            Assert.Contains("ProgressText \"10 / 10\"", game.Send("show"));
            game.Send("click " + game.Find("GetItButton"));
            Assert.Contains("PopupReward", game.Send("show"));
            game.Send("click PopupReward.OkButton");
            string list = game.Send("show");
            Assert.Contains("Name \"Shield Breaker\"", list);
            // After the claim the list moves on to the next tier, so the same ten deeds now count
            // against 50.
            Assert.Contains("ProgressText \"10 / 50\"", list);
            // 1500 is the 1000 Money a new player holds in these tests plus this one reward.
            lock (server.Store.Sync) Assert.Equal(1500, server.Store.PlayerByName("Sigrid").Resource("Money"));
        }

        [Fact]
        public void DailyBonusIsCollectedOnce()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Tove");
            game.Send("call CityScene.OnDailyBonusesClick");
            // Clicks the object numbered one before the COLLECT caption.
            game.Send("click " + (game.Find("ActionButtonText \"COLLECT\"") - 1));
            game.Send("click PopupReward.OkButton");
            game.Send("call PopupDailyBonuses.OnCloseButtonClick");
            game.Send("call CityScene.OnDailyBonusesClick");
            string reopened = game.Send("show");
            Assert.Contains("ActionButtonText \"COLLECTED\"", reopened);
            // Captures the first h.m.s countdown; after three seconds that exact text must be
            // gone, so the timer runs on the reopened popup.
            string countdown = Regex.Match(reopened, @"\d+h\.\d+m\.\d+s\.").Value;
            game.Send("wait 3");
            Assert.DoesNotContain(countdown, game.Send("show"));
            // 1200 against a starting 1000: the bonus was paid once, though the popup was opened
            // twice.
            lock (server.Store.Sync) Assert.Equal(1200, server.Store.PlayerByName("Tove").Resource("Money"));
        }
    }
}
