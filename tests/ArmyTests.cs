// The barracks' army tab: building a squad from the reserve, saving it, swapping squads; a full squad; a squad dropped on an empty holder.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Exercises the barracks' army overview through a client session, changing the player's cards
    /// and squads in the store under its Sync lock and then calling IOManager.UpdatePlayerState so
    /// the client reloads them. Squads are edited by clicks and rearranged by drags between
    /// Overview holders, and results are checked both in the store's squad lists and on the screen.
    /// Below finds an object's number on screen relative to a text anchor.
    /// </summary>
    public class ArmyTests
    {
        [Fact]
        public void BuildsSavesAndSwapsSquads()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ragna");
            // IDs of the two added cards, kept so the stored squad can be compared with them after
            // the UI steps.
            int[] added;
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Ragna");
                added = new[] { 4, 6 }.Select(type => server.Store.AddCard(player, type).ID).ToArray();
            }
            // The cards went straight into the store, so the client state is reloaded before the
            // barracks open.
            game.Send("call IOManager.UpdatePlayerState");
            game.Send("call CityScene.OnBArracksClick");

            game.Send("click " + Below(game, "Squad3 (", "ChangeButton"));
            // Two clicks on the first reserve slot; the checks below show both added cards end in
            // the edited squad.
            game.Send("click ArmyManager.CardsScrollView/0");
            game.Send("click ArmyManager.CardsScrollView/0");
            game.Send("call ArmyManager.onBackButtonClick");
            // Dragging the edited squad's panel onto the first holder swaps it in: numbers stay 1,
            // 2, 3, but squad one now holds the two added cards and squad three the three cards
            // squad one started with.
            game.Send("drag ArmyManager.Overview/2/0 ArmyManager.Overview/0");

            game.Send("click " + Below(game, "Squad1 (", "ChangeButton"));
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Ragna");
                var squads = player.Army(0).Squads;
                Assert.Equal(new[] { 1, 2, 3 }, squads.Select(s => s.Number));
                Assert.Equal(added, squads[0].Cards.OrderBy(id => id));
                Assert.Equal(3, squads[2].Cards.Count);
                // The attack shown for squad one is the sum of the two added cards' attacks.
                Assert.Contains("attackText \"" + added.Sum(id => player.Card(id).Attack) + "\"", game.Send("show"));
            }
        }

        [Fact]
        public void FullSquadRefusesACard()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ulf");
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Ulf");
                var squad = player.Army(0).Squad(1);
                // The three cards squad one starts with plus these two make five; a type-7 card
                // goes only to the reserve.
                squad.Cards.AddRange(new[] { 4, 6 }.Select(type => server.Store.AddCard(player, type).ID));
                server.Store.AddCard(player, 7);
                Assert.Equal(5, squad.Cards.Count);
            }
            game.Send("call IOManager.UpdatePlayerState");
            game.Send("call CityScene.OnBArracksClick");
            game.Send("click " + Below(game, "Squad1 (", "ChangeButton"));

            game.Send("click ArmyManager.CardsScrollView/0");
            string screen = game.Send("show");
            // The card stays in the reserve list and its info popup opens instead of it joining
            // the squad.
            Assert.Matches(@"CardsScrollView\s+\[\d+\] CardIconPrefab", screen);
            Assert.Contains("PopupFullCardInfo", screen);
        }

        [Fact]
        public void SquadDroppedOnAnEmptyHolderGoesBack()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Eir");
            // Only squad one is left, so the holders after it are empty.
            lock (server.Store.Sync) server.Store.PlayerByName("Eir").Army(0).Squads.RemoveAll(s => s.Number > 1);
            game.Send("call IOManager.UpdatePlayerState");
            game.Send("call CityScene.OnBArracksClick");

            game.Send("drag ArmyManager.Overview/1/0 ArmyManager.Overview/2");
            string screen = game.Send("show");
            // No one-button popup appears and the Squad2 holder still has a squad panel directly
            // under it.
            Assert.DoesNotContain("PopUpOneButton", screen);
            Assert.Matches(@"Squad2 \(DropAndSwithHandler\)\s+\[\d+\] SquadPanelPrefab", screen);
        }

        /// <summary>The number of the first object matching the pattern below the anchor on screen.</summary>
        static int Below(GameSession game, string anchor, string pattern)
        {
            string screen = game.Send("show");
            // Searches from the first occurrence of the anchor; an anchor missing from the screen
            // makes IndexOf -1 and Substring throw, and no match leaves an empty group that
            // int.Parse rejects.
            return int.Parse(Regex.Match(screen.Substring(screen.IndexOf(anchor)), @"\[(\d+)\] " + pattern).Groups[1].Value);
        }
    }
}
