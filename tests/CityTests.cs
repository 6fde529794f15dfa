// City: the badges from the server's counts, the HUD following a change, and every way out and back.
using GameServerStandIn;
using Xunit;

namespace Tests
{
    public class CityTests
    {
        [Fact]
        public void BadgesShowTheServerCountsAndEveryWayOutOpens()
        {
            using var server = Game.Server();
            // Only the data folder and the server character are made here, not the game, so the
            // store can be seeded before the first login reads it.
            string folder = Game.DeviceWithCharacter(server, "Sven");
            lock (server.Store.Sync)
            {
                PlayerRecord sven = server.Store.PlayerByName("Sven");
                // Two unread mails and one with Readed set, so the Mail badge below must count 2,
                // the unread ones only.
                sven.Mail = new MailBoxRecord();
                sven.Mail.Inbox.AddRange(new[] { new MailRecord(), new MailRecord(), new MailRecord { Readed = true } });
                sven.Deeds["WIN_BATTLES"] = 10;
            }
            var game = new GameSession(server.BaseUrl, folder);
            // Game.InCity is not used, because the store had to be seeded before the game started,
            // so the download prompt is confirmed by hand.
            game.Send("click PopupOneButton.button");
            // Regex for a ButtonWithBower object followed, after any whitespace, by its numbered
            // Bower child showing the count; Badge("Mail", 2) matches "Mail (ButtonWithBower)" and
            // then a line like [12] Bower "2".
            string Badge(string name, int count) => name + " \\(ButtonWithBower\\)\\s+\\[\\d+\\] Bower \"" + count + "\"";
            string city = game.Send("show");
            Assert.Matches(Badge("Mail", 2), city);
            Assert.Matches(Badge("Achivements", 1), city);
            // DailyBonuses was not seeded, so a fresh character must already show one bonus to
            // take.
            Assert.Matches(Badge("DailyBonuses", 1), city);

            game.Send("call CityScene.OnDailyBonusesClick");
            game.Send("click " + game.Find("ActionButton \\[click\\]"));
            game.Send("call PopupDailyBonuses.Close");
            // A fresh character shows LevelText "1000" (see StartTests), so 1200 shows that the
            // claimed bonus reached the screen.
            Assert.Contains("LevelText \"1200\"", game.Send("show"));
            game.Send("call IOManager.UpdatePlayerState");
            // The badge is checked only after IOManager.UpdatePlayerState has fetched the state
            // again.
            Assert.Matches(Badge("DailyBonuses", 0), game.Send("show"));

            // A boss fight is played here so that the test button at the end has a last fight to
            // replay.
            game.Send("click CityScene.BossesButton");
            game.Send("click PopupAvailableBosses.Content/0");
            game.Send("click PopupVS.fightButton");
            game.Send("wait 20");
            game.Send("click PopupFinishBattle.OkButton");
            // Each row holds the CityScene method to call, the text that must then be on screen,
            // and the command that goes back; scenes are checked as the top object [1], popups
            // only by their type.
            foreach (var (way, opens, back) in new[]
            {
                ("OnPortalClick", "[1] WorldsScene (WorldsScene)", "call WorldsScene.OnHomeClick"),
                ("OnBArracksClick", "[1] BarracksScene (BarracksScene)", "click BarracksScene.HomeButton"),
                ("OnSummonClick", "[1] SummonScene (SummoneScene)", "click SummoneScene.HomeButton"),
                ("OnArenaClick", "[1] ArenaScene (ArenaScene)", "click ArenaScene.HomeButton"),
                ("OnGalleryClick", "[1] Gallery (CardLibraryScene)", "click CardLibraryScene.HomeButton"),
                ("OnMailClick", "(PopupMailBox)", "call PopupMailBox.Close"),
                ("OnShipClick", "(PopupShip)", "call PopupShip.Close"),
                ("OnInventoryClick", "(PopupInventory)", "call PopupInventory.Close"),
                ("OnShopClick", "(PopupShop)", "call PopupShop.Close"),
                ("OnAchievmentsClick", "(PopupAchievements)", "call PopupAchievements.Close"),
            })
            {
                game.Send("call CityScene." + way);
                string screen = game.Send("show");
                Assert.Contains(opens, screen);
                // If PopupLoading were still on screen, the way would not have finished opening.
                Assert.DoesNotContain("PopupLoading", screen);
                game.Send(back);
                // Every row must end back in City, so each way starts from the same screen.
                Assert.Contains("[1] City (CityScene)", game.Send("show"));
            }
            // The test button replays the last fight over City, and its finish goes back to City.
            game.Send("call CityScene.OnBattletest");
            Assert.Contains("Battle (BattleScene)", game.Send("show"));
            game.Send("wait 20");
            game.Send("click PopupFinishBattle.OkButton");
            string after = game.Send("show");
            Assert.Contains("[1] City (CityScene)", after);
            Assert.DoesNotContain("BattleScene", after);

            // A second run on the same data folder has its own engine state and, as in StartTests,
            // lands in City without the download prompt.
            game = new GameSession(server.BaseUrl, folder);
            game.Send("call CityScene.OnActivitiesClick");
            Assert.Contains("[1] ActivitiesScene (ActivitiesScene)", game.Send("show"));
        }

        [Fact]
        public void SecondTapOnAnOpenPopupKeepsLaterPopupsComing()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Bodil");
            // Tapping Shop while its popup is already open must not hold up the popups that come
            // later; the level-up popup at the end is the proof.
            game.Send("call CityScene.OnShopClick");
            game.Send("call CityScene.OnShopClick");
            game.Send("call PopupShop.Close");
            game.Send("call IOManager.Initialize");
            lock (server.Store.Sync)
            {
                var bodil = server.Store.PlayerByName("Bodil");
                // Full experience makes the next state update a level-up, which is what opens
                // PopupWithSkills.
                bodil.Stat("EXPERIENCE").Value = bodil.Stat("EXPERIENCE").Max;
            }
            game.Send("call IOManager.UpdatePlayerState");
            Assert.Contains("(PopupWithSkills)", game.Send("show"));
        }

        [Fact]
        public void BossesFollowAnUpdateWithoutItems()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ylva");
            Assert.Contains("BossesButton", game.Send("show"));
            lock (server.Store.Sync)
            {
                PlayerRecord ylva = server.Store.PlayerByName("Ylva");
                // With no bosses and no resources left, the update must hide the button seen
                // above.
                ylva.Bosses.Clear();
                ylva.Resources.Clear();
            }
            game.Send("call IOManager.UpdatePlayerState");
            Assert.DoesNotContain("BossesButton", game.Send("show"));
        }
    }
}
