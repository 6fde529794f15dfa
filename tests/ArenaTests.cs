// The arena: the arenas listed, one entered, an enemy fought, the leaderboard, the last Bless used, home and back, and a refresh refused.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the arena through a client session: the arena list, one arena's enemies, a fight, the
    /// rewards and leaderboard popups, the Bless item and a refused enemy refresh. Server state is
    /// set and read only under the store's Sync lock, and each screen is checked as text from
    /// "show", often with regular expressions that need the listed objects in order. The first test
    /// runs as one sequence, so each step starts from the screen the one before it left.
    /// </summary>
    public class ArenaTests
    {
        static string Countdown(string screen)
        {
            // Returns the text of the TextField listed under ArenaRemainingTime, or an empty
            // string when the screen has none, since Groups[1] of a failed match is empty.
            return Regex.Match(screen, @"ArenaRemainingTime \(TimerUI\)\s+\[\d+\] TextField ""([^""]+)""").Groups[1].Value;
        }

        [Fact]
        public void ListedEnteredFoughtAndLeaderboard()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ragnhild");
            // One Bless, so that using it once later leaves exactly zero.
            lock (server.Store.Sync) server.Store.PlayerByName("Ragnhild").Resources["Bless"] = 1;
            game.Send("call CityScene.OnArenaClick");
            string list = game.Send("show");
            Assert.Contains("Name \"Ring of Midgard\"", list);
            Assert.DoesNotContain("First Winter", list);

            game.Send("click ArenaMainManager.EnterButton");
            string arena = game.Send("show");
            Assert.Contains("ArenaName \"Ring of Midgard\"", arena);
            // The three enemies must appear in this order, Orm last with +13 for a win.
            Assert.Matches(@"Name ""Eirik""[\s\S]*Name ""Gyda""[\s\S]*Name ""Orm""\s+\[\d+\] PowerForWin ""\+13""", arena);

            game.Send("click ArenaEnemyUI.FightButton");
            game.Send("click PopupVS.fightButton");
            // Thirty seconds of waiting lets the battle run to its finish popup.
            game.Send("wait 30");
            game.Send("click PopupFinishBattle.OkButton");
            string fought = game.Send("show");
            // Orm's row now ends in Win, the place counter reads 5 and the power counter holds the
            // 13 that Orm was worth.
            Assert.Matches(@"Name ""Orm""\s+\[\d+\] PowerForWin ""\+13""\s+\[\d+\] Attack ""15""\s+\[\d+\] Health ""40""\s+\[\d+\] Win", fought);
            Assert.Matches(@"PlaceCounter \(IndicatingBar\) \[click\]\s+\[\d+\] ProgressText ""5""\s+[\s\S]*PowerCounter \(IndicatingBar\)\s+\[\d+\] ProgressText ""13""", fought);

            game.Send("click SingleArenaManager.AllRewardsButton");
            game.Send("click " + game.Find("Position \\[click\\]"));
            // Place 5 falls in the "2 - 5" bracket, which is the one marked Completed, while "1 -
            // 1" still shows its content.
            Assert.Matches(@"RewardCost ""1 - 1""\s+\[\d+\] Content[\s\S]*RewardCost ""2 - 5""\s+\[\d+\] Completed", game.Send("show"));
            game.Send("call PopupArenaRewards.Close");

            game.Send("click SingleArenaManager.PlaceCounter");
            string board = game.Send("show");
            Assert.Matches(@"Place ""5""\s+\[\d+\] Icon \(RoundIconUI\)\s+\[\d+\] NickName ""Ragnhild""\s+\[\d+\] indicator \(IndicatingBar\)\s+\[\d+\] ProgressText ""13""", board);
            game.Send("wait 3");
            // Three seconds apart the arena countdown must read differently, so it ticks on this
            // screen.
            Assert.NotEqual(Countdown(board), Countdown(game.Send("show")));

            // Using the single Bless closes the popup and leaves none stored; opening it again
            // shows the item with a count of 0.
            game.Send("call SingleArenaManager.AddBlessButtonOnClick");
            game.Send("click PopupUseItem.UseButton");
            Assert.DoesNotContain("(PopupUseItem)", game.Send("show"));
            lock (server.Store.Sync) Assert.Equal(0, server.Store.PlayerByName("Ragnhild").Resource("Bless"));
            game.Send("call SingleArenaManager.AddBlessButtonOnClick");
            Assert.Matches(@"\(PopupUseItem\)\s+\[\d+\] Title ""Blessing of Frigg""[\s\S]*sideText ""0""", game.Send("show"));

            // Home and back: the arena's update on the way in reaches no screen left before.
            game.Send("click ArenaScene.HomeButton");
            game.Send("call CityScene.OnArenaClick");
            Assert.Contains("Name \"Ring of Midgard\"", game.Send("show"));
        }

        [Fact]
        public void RefreshRefusedWithoutTheItem()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ragnhild");
            game.Send("call CityScene.OnArenaClick");
            game.Send("click ArenaMainManager.EnterButton");
            game.Send("call SingleArenaManager.OnRefreshClick");
            // Premium money is emptied after the refresh popup opened, so the refusal has to come
            // from the check made when Use is clicked.
            lock (server.Store.Sync) server.Store.PlayerByName("Ragnhild").Resources["Premium money"] = 0;
            game.Send("click PopupUseItem.UseButton");
            string screen = game.Send("show");
            Assert.Contains("Message \"Not enough Premium money to refresh the enemies.\"", screen);
            Assert.Matches(@"Name ""Eirik""[\s\S]*Name ""Gyda""[\s\S]*Name ""Orm""", screen);
            // The enemies stay as they were and the first standing's Offset stays 0.
            lock (server.Store.Sync) Assert.Equal(0, server.Store.PlayerByName("Ragnhild").ArenaStandings[0].Offset);
        }
    }
}
