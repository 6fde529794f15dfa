// Battles: a boss fight from the bosses list, with the army chosen in PopupVS, to the result and back; a squad of five on the board; and a fight refused for want of mana.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs boss battles through a client session: armies, cards and stats are set in the store
    /// under its Sync lock, the boss list and PopupVS are driven by clicks, and the battle is left
    /// to run with "wait". The fight click's own reply says whether it was won, so the checks on
    /// the result header and Money follow that outcome either way. Refusals are checked by the
    /// message shown, the absent battle scene and an unchanged stat.
    /// </summary>
    public class BattleTests
    {
        [Fact]
        public void BossFightFromListEndsAsTheReplaySaysAndGoesBack()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Freydis");
            int attack;
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Freydis");
                // A second army is allowed before Prepare is called; the new card then goes into
                // squad one of the army at index 1.
                player.MaxArmiesCount = 2;
                server.Store.Prepare(player);
                var card = server.Store.AddCard(player, 3);
                player.Army(1).Squad(1).Cards.Add(card.ID);
                // The PlayerAttack shown and the board's attack are both expected to equal this
                // one card's attack.
                attack = card.Attack;
            }
            game.Send("call IOManager.UpdatePlayerState");
            game.Send("click CityScene.BossesButton");
            game.Send("click PopupAvailableBosses.Content/0");
            Assert.Contains("OpponentName \"Fenrir the Wolf\"", game.Send("show"));

            // Army 2 chosen in PopupVS becomes the default: its attack is shown, and the fight is fought with it.
            game.Send("click PopupVS.PlayerAvatar");
            Assert.Contains("(ArmySquadUI)", game.Send("show"));
            game.Send("click PopupVS.CancelButtn");
            // Picks the army button captioned 2 before confirming.
            game.Send("click " + game.Find("ButtonPrefab\\(Clone\\) \"2\""));
            game.Send("click PopupVS.ConfirmButton");
            Assert.Contains("PlayerAttack \"" + attack + "\"", game.Send("show"));

            // The fight's reply carries IsWin, which decides the expected header and Money below.
            bool win = Regex.Match(game.Send("click PopupVS.fightButton"), "\"IsWin\":(true|false)").Groups[1].Value == "true";
            Assert.Matches("Battle \\(BattleScene\\)[\\s\\S]*PlayerBoard[\\s\\S]*attackText \"" + attack + "\"", game.Send("show"));
            game.Send("wait 20");
            Assert.Contains("Header \"" + (win ? "WINNER" : "DEFEATED") + "\"", game.Send("show"));
            // A win adds 300 to the 1000 Money; a defeat leaves it unchanged.
            lock (server.Store.Sync) Assert.Equal(win ? 1300 : 1000, server.Store.PlayerByName("Freydis").Resource("Money"));

            game.Send("click PopupFinishBattle.OkButton");
            string city = game.Send("show");
            // OK returns to the city as object [1], with the battle scene gone.
            Assert.Contains("[1] City (CityScene)", city);
            Assert.DoesNotContain("Battle (BattleScene)", city);
        }

        [Fact]
        public void SquadOfFiveTakesItsPlaceOnTheBoard()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Gunnar");
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Gunnar");
                // Cards of type 3 are added until squad one holds five.
                var squad = player.Army(0).Squad(1);
                while (squad.Cards.Count < 5) squad.Cards.Add(server.Store.AddCard(player, 3).ID);
            }
            game.Send("call IOManager.UpdatePlayerState");
            game.Send("click CityScene.BossesButton");
            game.Send("click PopupAvailableBosses.Content/0");
            game.Send("click PopupVS.fightButton");
            string board = game.Send("show");
            // The text between the SquadPosition 1 and SquadPosition 2 markers; if either is
            // missing, IndexOf returns -1 and the slice is wrong or throws.
            string squad1 = board.Substring(board.IndexOf("SquadPosition 1"), board.IndexOf("SquadPosition 2") - board.IndexOf("SquadPosition 1"));
            // All five cards must stand in the first squad's position.
            Assert.Equal(5, Regex.Matches(squad1, "\\(CardIcon\\)").Count);
        }

        [Fact]
        public void FightWithoutEnoughManaIsRefused()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ragnhild");
            // FATIGUE at 2 is what this fight is refused for, though the message speaks of Mana.
            lock (server.Store.Sync) server.Store.PlayerByName("Ragnhild").Stats["FATIGUE"].Value = 2;
            game.Send("click CityScene.BossesButton");
            game.Send("click PopupAvailableBosses.Content/0");
            game.Send("click PopupVS.fightButton");
            string screen = game.Send("show");
            Assert.Contains("Message \"You Have not enough Mana to fight. Please use a Bottle of Mana.\"", screen);
            Assert.DoesNotContain("Battle (BattleScene)", screen);
            // FATIGUE is still 2, so the refused fight took nothing.
            lock (server.Store.Sync) Assert.Equal(2, server.Store.PlayerByName("Ragnhild").Stat("FATIGUE").Value);
        }
    }
}
