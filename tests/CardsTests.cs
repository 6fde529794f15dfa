// Cards: the reserve and the card popup with its combos, the library; upgrading with dust, merging; the stash (disenchanting, moving to the reserve, feeding).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Covers the barracks' card tabs and the card library through a client session. Barracks opens
    /// a tab after an optional store change followed by a client reload, and Check runs assertions
    /// on the stored player under the same lock. The tests click objects by numbers found relative
    /// to a caption, drive popup tabs by index, and compare the screen with the Money, dust, levels
    /// and stash counts stored afterwards. Figures in the checks start from a new player's 1000
    /// Money and 10 Dust of Midgard.
    /// </summary>
    public class CardsTests
    {
        /// <summary>A new player (Shieldmaiden, Raven Scout, Fjord Archer, Rune Priestess; stash 2 Shieldmaiden, 1 Raven Scout) on a barracks tab.</summary>
        static GameSession Barracks(GameServer server, string name, string tab, Action<PlayerRecord> setup = null)
        {
            var game = Game.InCity(server, name);
            // Without setup nothing is changed in the store, so the client reload is skipped too.
            if (setup != null)
            {
                lock (server.Store.Sync) setup(server.Store.PlayerByName(name));
                game.Send("call IOManager.UpdatePlayerState");
            }
            game.Send("call CityScene.OnBArracksClick");
            // The tab is found by its caption in quotes, such as "Reserve".
            game.Send("click " + game.Find("\"" + tab + "\""));
            return game;
        }

        static void Check(GameServer server, string name, Action<PlayerRecord> check)
        {
            // The store is read under Sync, as everywhere in these tests, after all UI steps have
            // run.
            lock (server.Store.Sync) check(server.Store.PlayerByName(name));
        }

        [Fact]
        public void ShowsReserveCardAndComboMemberAndPagesLibrary()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Eir");
            game.Send("call CityScene.OnGalleryClick");
            Assert.Contains("PageText \"Page 1 / 2\"", game.Send("show"));
            game.Send("click CardLibraryScene.NextPage");
            string page = game.Send("show");
            Assert.Contains("PageText \"Page 2 / 2\"", page);
            Assert.Contains("nameText \"Odin Allfather\"", page);

            game.Send("click CardLibraryScene.HomeButton");
            game.Send("call CityScene.OnBArracksClick");
            game.Send("click " + game.Find("\"Reserve\""));
            // Two numbers before the card's name text is the object clicked to open it; the same
            // offset opens reserve cards in the other tests.
            game.Send("click " + (game.Find("nameText \"Shieldmaiden\"") - 2));
            string card = game.Send("show");
            Assert.Contains("skillName \"Linden Guard\"", card);
            // A reserve card offers Merge; the combo member opened below does not.
            Assert.Contains("\"Merge\"", card);
            // Tab 2 lists the card's combos.
            game.Send("click PopupFullCardInfo.tabController/2");
            Assert.Contains("nameText \"Shield Wall\"", game.Send("show"));
            game.Send("click ComboSlotUI.membersContent/1");
            string member = game.Send("show");
            Assert.Contains("skillName \"Rime Skin\"", member);
            Assert.DoesNotContain("\"Merge\"", member);
        }

        [Fact]
        public void LibraryShowsAPartialLastPage()
        {
            using var server = Game.Server();
            // A copy of the last card type under id 13 adds one type before any client loads the
            // data.
            var extra = server.Data.CardTypesJson.Last.DeepClone();
            extra["CardTypeId"] = 13;
            server.Data.CardTypesJson.Add(extra);
            var game = Game.InCity(server);
            game.Send("call CityScene.OnGalleryClick");
            Assert.Contains("PageText \"Page 1 / 3\"", game.Send("show"));
            game.Send("click CardLibraryScene.NextPage");
            game.Send("click CardLibraryScene.NextPage");
            string page = game.Send("show");
            Assert.Contains("PageText \"Page 3 / 3\"", page);
            // The third page holds only that extra type.
            Assert.Single(Regex.Matches(page, "nameText"));
        }

        [Fact]
        public void UpgradesACardWithDust()
        {
            using var server = Game.Server();
            var game = Barracks(server, "Asa", "Reserve");
            game.Send("click " + (game.Find("nameText \"Shieldmaiden\"") - 2));
            game.Send("click PopupFullCardInfo.tabController/3");
            // One plus step shows a Silver cost of 50.
            game.Send("click UpgradeCard.PlusButton");
            Assert.Contains("ProgressText \"50\"", game.Send("show"));
            game.Send("click UpgradeCard.UpgradeButton");
            Assert.Contains("Levels \"2 / 10\"", game.Send("show"));
            Check(server, "Asa", player =>
            {
                Assert.Equal(2, player.Cards.Single(c => c.TypeID == 1).Level);
                // 10 Dust of Midgard less the one spent leaves 9; 1000 Money less 50 leaves 950.
                Assert.Equal(9, player.Resource("Dust of Midgard"));
                Assert.Equal(950, player.Resource("Money"));
            });
        }

        [Fact]
        public void UpgradeTakesOnlyTheDustItNeeds()
        {
            using var server = Game.Server();
            // Five Dust of Asgard, of which the checks below expect exactly one to be taken.
            var game = Barracks(server, "Hild", "Reserve", player => { player.Cards.Single(c => c.TypeID == 1).Evolution = 2; player.Resources["Dust of Asgard"] = 5; });
            game.Send("click " + (game.Find("nameText \"Shieldmaiden\"") - 2));
            game.Send("click PopupFullCardInfo.tabController/3");
            // The bars of Dust of Midgard, Dust of Asgard and Silver.
            string Bars() => string.Join(" ", Regex.Matches(game.Send("show"), "ProgressText \"(\\d+)\"").Select(m => m.Groups[1].Value));
            game.Send("click UpgradeCard.PlusButton");
            // The bars read Midgard, Asgard and Silver: one step costs 1 Midgard and 50 Silver.
            Assert.Equal("1 0 50", Bars());
            game.Send("click UpgradeCard.UpgradeButton");
            // Level 2 to 8 needs more than the 9 Midgard left: those 9, then one Asgard.
            for (int i = 0; i < 6; i++) game.Send("click UpgradeCard.PlusButton");
            Assert.Equal("9 1 600", Bars());
            game.Send("click UpgradeCard.UpgradeButton");
            Check(server, "Hild", player =>
            {
                Assert.Equal(8, player.Cards.Single(c => c.TypeID == 1).Level);
                Assert.Equal(0, player.Resource("Dust of Midgard"));
                Assert.Equal(4, player.Resource("Dust of Asgard"));
                // 1000 less the 50 and 600 Silver of both upgrades leaves 350.
                Assert.Equal(1000 - 50 - 600, player.Resource("Money"));
            });
        }

        [Fact]
        public void MergesTwoCopiesIntoTheNextEvolution()
        {
            using var server = Game.Server();
            var game = Barracks(server, "Gro", "Reserve", player => { server.Store.AddCard(player, 3, 10); server.Store.AddCard(player, 3, 10); });
            // Six numbers before a level-10 text opens one of the two added copies.
            game.Send("click " + (game.Find("levelText \"10\"") - 6));
            // Tab 4 is the merging view.
            game.Send("click PopupFullCardInfo.tabController/4");
            game.Send("click MergingManager.UpgradeButton");
            game.Send("call PopupFullCardInfo.Close");
            // Two Fjord Archers remain: the starting one at evolution 1 and the merged one at
            // evolution 2.
            Assert.Equal(2, Regex.Matches(game.Send("show"), "nameText \"Fjord Archer\"").Count);
            Check(server, "Gro", player =>
            {
                Assert.Equal(new[] { 1, 2 }, player.Cards.Where(c => c.TypeID == 3).Select(c => c.Evolution).OrderBy(e => e));
                // (1 + 1 + 10 + 10) * 10 = 220 taken from 1000 leaves 780.
                Assert.Equal(1000 - (1 + 1 + 10 + 10) * 10, player.Resource("Money"));
            });
        }

        [Fact]
        public void DisenchantsTwoCopies()
        {
            using var server = Game.Server();
            var game = Barracks(server, "Idun", "Stash");
            // The object one before a count of 2 is the stack of two Shieldmaidens.
            game.Send("click " + (game.Find("sideText \"2\"") - 1));
            game.Send("click StashManager.SellButton");
            // One plus step raises the amount so both copies go.
            game.Send("click ItemWithCounter.PlusButton");
            game.Send("click PopupDisenchant.OkButton");
            Assert.Single(Regex.Matches(game.Send("show"), "CardIconPrefab"));
            Check(server, "Idun", player =>
            {
                // The Shieldmaiden stash record stays, with its Count at 0.
                Assert.Equal(0, player.Stash.Single(s => s.TypeID == 1).Count);
                // Two Dust of Midgard per copy on top of the 10 held gives 14.
                Assert.Equal(10 + 2 * 2, player.Resource("Dust of Midgard"));
            });
        }

        [Fact]
        public void MovesOneCopyToTheReserve()
        {
            using var server = Game.Server();
            var game = Barracks(server, "Jord", "Stash");
            // The stack counted 1 is the single Raven Scout.
            game.Send("click " + (game.Find("sideText \"1\"") - 1));
            game.Send("click StashManager.ButtonToReserve");
            game.Send("click PopupUseItem.UseButton");
            game.Send("click " + game.Find("\"Reserve\""));
            Assert.Equal(2, Regex.Matches(game.Send("show"), "nameText \"Raven Scout\"").Count);
            Check(server, "Jord", player =>
            {
                Assert.Equal(0, player.Stash.Single(s => s.TypeID == 2).Count);
                // The starting Raven Scout and the moved copy make two in the reserve.
                Assert.Equal(2, player.Cards.Count(c => c.TypeID == 2));
            });
        }

        [Fact]
        public void FeedsAStashCopyToAReserveCard()
        {
            using var server = Game.Server();
            var game = Barracks(server, "Kara", "Upgrade");
            // Picks the first card, clicks the object numbered just after Slot1, then picks the
            // entry at index 1 to feed it.
            game.Send("click UpgradeManager.CardsScrollView/0");
            game.Send("click " + (game.Find("Slot1") + 1));
            game.Send("click UpgradeManager.CardsScrollView/1");
            game.Send("call UpgradeManager.OnUpgradeButoonClick");
            string screen = game.Send("show");
            Assert.Contains("levelText \"2\"", screen);
            // One stash card is left once the fed copy is used up.
            Assert.Single(Regex.Matches(screen, "stashCardPrefab"));
            Check(server, "Kara", player =>
            {
                Assert.Equal(2, player.Cards.Single(c => c.TypeID == 5).Level);
                Assert.Equal(0, player.Stash.Single(s => s.TypeID == 2).Count);
                // The feed costs 25 * 2 = 50 Money.
                Assert.Equal(1000 - 25 * 2, player.Resource("Money"));
            });
        }

        [Fact]
        public void LeavingTheUpgradeTabDropsItsPreview()
        {
            using var server = Game.Server();
            var game = Barracks(server, "Sif", "Upgrade");
            game.Send("click UpgradeManager.CardsScrollView/0");
            game.Send("click " + (game.Find("Slot1") + 1));
            // Two more picks raise the preview to level 2 with nothing stored yet.
            game.Send("click UpgradeManager.CardsScrollView/0");
            game.Send("click UpgradeManager.CardsScrollView/0");
            Assert.Contains("levelText \"2\"", game.Send("show"));
            game.Send("click " + game.Find("\"Stash\""));
            // The Stash tab still counts 2, so the preview took no copies.
            Assert.Contains("sideText \"2\"", game.Send("show"));
            game.Send("click " + game.Find("\"Reserve\""));
            // Back on Reserve, the preview's level 2 is gone.
            Assert.DoesNotContain("levelText \"2\"", game.Send("show"));
        }

        [Fact]
        public void FeedingPastTheMaxLevelStopsThere()
        {
            using var server = Game.Server();
            int id = 0;
            var game = Barracks(server, "Liv", "Upgrade", player =>
            {
                // A level-9 card and one stash card of type 12 to feed it with.
                id = server.Store.AddCard(player, 1, 9).ID;
                player.Stash.Add(new StashRecord { TypeID = 12, Count = 1 });
            });
            game.Send("click UpgradeManager.CardsScrollView/1");
            game.Send("click " + (game.Find("Slot1") + 1));
            game.Send("click UpgradeManager.CardsScrollView/2");
            // The preview stops at level 10.
            Assert.Contains("levelText \"10\"", game.Send("show"));
            game.Send("call UpgradeManager.OnUpgradeButoonClick");
            // The stored level is 10 as well.
            Check(server, "Liv", player => Assert.Equal(10, player.Card(id).Level));
        }
    }
}
