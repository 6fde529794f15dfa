// Journey ships: the offered ships listed, one's details, the journey started; a refresh refused before its time, then new ships.
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class ShipsTests
    {
        [Fact]
        public void ListsShipsStartsOneAndRefreshesOnlyInTime()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Leif");
            game.Send("call CityScene.OnShipClick");
            string screen = game.Send("show");
            // One ShipManager object for each offered ship, and three are expected.
            Assert.Equal(3, Regex.Matches(screen, @"\(ShipManager\)").Count);
            lock (server.Store.Sync)
                foreach (int id in server.Store.PlayerByName("Leif").Ships)
                    Assert.Contains("shipName \"" + server.Data.Read("ships.json")["Ships"][id - 1]["Title"] + "\"", screen);

            game.Send("call ShipManager.ShowShipFullInfo");
            Assert.Contains("(ShipFullInfoPopup)", game.Send("show"));
            game.Send("call PopupShip.GetAnswer");
            game.Send("call JourneyAnimation.StartJourney");

            game.Send("call PopupShip.RefreshShipListPopup");
            // Just after the start, less than an hour is left, so the timer begins at 0h.59m and a
            // refresh must be refused.
            Assert.Contains("TimerText \"0h.59m.", game.Send("show"));
            game.Send("call ShipUpdateListPopup.RefreshShips");
            Assert.Contains("Message \"\\n\\nREFRESH_NOT_READY\"", game.Send("show"));

            DateTime refreshAt;
            lock (server.Store.Sync)
            {
                refreshAt = server.Store.PlayerByName("Leif").ShipsRefreshAt;
                // The store's clock is set one second past the refresh time, so the next refresh
                // is allowed.
                server.Store.Clock = () => refreshAt.AddSeconds(1);
            }
            game.Send("call ShipUpdateListPopup.RefreshShips");
            screen = game.Send("show");
            Assert.DoesNotContain("(ShipUpdateListPopup)", screen);
            Assert.Equal(3, Regex.Matches(screen, @"\(ShipManager\)").Count);
            // The next refresh time is counted an hour from the new clock: refreshAt + 1 s + 3600
            // s = refreshAt + 3601 s.
            lock (server.Store.Sync) Assert.Equal(refreshAt.AddSeconds(3601), server.Store.PlayerByName("Leif").ShipsRefreshAt);
        }
    }
}
