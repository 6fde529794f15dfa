// Summoning cards: a window's details, a summon paid with a held item, its cards collected; a summon without the item refused.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class SummonTests
    {
        [Fact]
        public void SummonsWithHeldItemAndCollectsTheCards()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Eira");
            game.Send("call CityScene.OnSummonClick");
            // Find returns the number of the shown entry that matches, and click accepts that
            // number in place of an object name.
            game.Send("click " + game.Find("SummonSlotUI"));
            Assert.Contains("Description \"The horn sounds", game.Send("show"));
            game.Send("click SummonInfoPanelUI.BuyForItemOneButton");
            // Gives the summon response and the card display time to finish before the screen is
            // captured. The captured screen text is checked later, under the lock.
            game.Send("wait 5");
            string screen = game.Send("show");
            // Reads server state only while holding the store's Sync lock, as every store access
            // in these tests does.
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Eira");
                Assert.Equal(2, player.Resource("Base recruitment sign"));
                // The player holds four cards before summoning, as the refusal test confirms, so
                // every card after the first four came from this summon: exactly three of them.
                var drawn = player.Cards.Skip(4).ToList();
                Assert.Equal(3, drawn.Count);
                Assert.All(drawn, c => Assert.InRange(server.Data.CardType(c.TypeID).Rarity, 1, 3));
                // Each drawn card's English name must appear in the screen text captured before
                // the lock.
                Assert.All(drawn, c => Assert.Contains("nameText \"" + server.Data.CardType(c.TypeID).Name["EN"] + "\"", screen));
            }
            Assert.Equal(3, Regex.Matches(screen, @"CardPrefab\(Clone\)").Count);
            Assert.Contains("ProgressText \"2\"", screen);

            // The first click leaves the cards shown and the button then reads Collect. Only the
            // second click removes every card clone.
            game.Send("click SummoneScene.CollectButton");
            Assert.Contains("CollectButton \"Collect\"", game.Send("show"));
            game.Send("click SummoneScene.CollectButton");
            Assert.DoesNotContain("CardPrefab(Clone)", game.Send("show"));
            game.Send("click SummoneScene.HomeButton");
            Assert.Contains("[1] City (CityScene)", game.Send("show"));
        }

        [Fact]
        public void SummonWithoutTheItemIsRefused()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Orm");
            game.Send("call CityScene.OnSummonClick");
            game.Send("click " + game.Find("SummonSlotUI"));
            // Zeroes the item after the info panel is already open, so the refusal depends on the
            // count at purchase time.
            lock (server.Store.Sync) server.Store.PlayerByName("Orm").Resources["Base recruitment sign"] = 0;
            game.Send("click SummonInfoPanelUI.BuyForItemOneButton");
            string screen = game.Send("show");
            Assert.Contains("Message \"You do not have enough Base recruitment sign.\"", screen);
            Assert.DoesNotContain("CardPrefab(Clone)", screen);
            // The card count stays at the four held before the attempt.
            lock (server.Store.Sync) Assert.Equal(4, server.Store.PlayerByName("Orm").Cards.Count);
        }
    }
}
