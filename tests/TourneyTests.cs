// The tournament: standings, results round by round and the player's own, schedule and the army for a round.
using Xunit;

namespace Tests
{
    public class TourneyTests
    {
        [Fact]
        public void StandingsResultsScheduleAndArmyForTheNextRound()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Gudrun");
            game.Send("call CityScene.OnActivitiesClick");
            game.Send("call ActivitiesScene.OnTourneyClick");
            string standings = game.Send("show");
            // The pattern checks only the order in which the four names appear in the standings.
            Assert.Matches(@"""Leif""[\s\S]*""Sigrid""[\s\S]*""Gudrun""[\s\S]*""Torvald""", standings);
            // The player's own row reads one win and one defeat, which agrees with the two played
            // rounds checked further down.
            Assert.Matches(@"playerName ""Gudrun""\s+\[\d+\] wins ""1""\s+\[\d+\] defeats ""1""", standings);

            // Typing 1 into Group and calling Dropdown switches to a different group, one that
            // does not include the player.
            game.Send("type Tourney.Group 1");
            game.Send("call Tourney.Dropdown");
            string other = game.Send("show");
            Assert.Contains("playerName \"Bodil\"", other);
            Assert.DoesNotContain("Gudrun", other);
            // In each PlayerSerie row, one icon per played round precedes the position and the
            // name. Gorm's row has one win and one loss at position 2, and Halfdan's has two
            // losses at position 4.
            Assert.Matches(@"PlayerSerie\s+\[\d+\] winIcon\(Clone\)\s+\[\d+\] loseIcon\(Clone\)\s+\[\d+\] position ""2""\s+\[\d+\] playerName ""Gorm""", other);
            Assert.Matches(@"PlayerSerie\s+\[\d+\] loseIcon\(Clone\)\s+\[\d+\] loseIcon\(Clone\)\s+\[\d+\] position ""4""\s+\[\d+\] playerName ""Halfdan""", other);

            game.Send("click " + game.Find(@"Results \[click\]"));
            // The full view pages round by round: round 2 (the last played), then round 1.
            string round2 = game.Send("show");
            Assert.Matches(@"enemySecondMember ""Leif""[\s\S]*enemyFirstMember ""Sigrid""[\s\S]*CurrentRoundText ""2/3""", round2);
            Assert.DoesNotContain("enemySecondMember \"Sigrid\"", round2);
            // MinusLeague steps back one round, from 2/3 to 1/3.
            game.Send("call TourneyResults.MinusLeague");
            string round1 = game.Send("show");
            Assert.Matches(@"enemySecondMember ""Sigrid""[\s\S]*enemyFirstMember ""Torvald""[\s\S]*CurrentRoundText ""1/3""", round1);
            Assert.DoesNotContain("enemyFirstMember \"Sigrid\"", round1);
            // Narrows the results to the player's own matches. Each row shows the left member's
            // result in result1 and the right member's in result2. The player lost to Leif and
            // beat Torvald, which is the one win and one defeat from the standings.
            game.Send("call TourneyResults.GetMyLeagueResult");
            string results = game.Send("show");
            Assert.Matches(@"enemySecondMember ""Leif""\s+\[\d+\] result1 ""Победа""\s+\[\d+\] result2 ""Поражение""\s+\[\d+\] enemyFirstMember ""Gudrun""", results);
            Assert.Matches(@"enemySecondMember ""Torvald""\s+\[\d+\] result1 ""Поражение""\s+\[\d+\] result2 ""Победа""\s+\[\d+\] enemyFirstMember ""Gudrun""", results);
            Assert.DoesNotContain("Sigrid", results);

            // The schedule opens on the next unplayed round, round 3 of 3.
            game.Send("click " + game.Find(@"Schedule \[click\]"));
            Assert.Contains("CurrentRoundText \"3/3\"", game.Send("show"));
            game.Send("call TourneySchedule.GetMyLeagueSchedule");
            Assert.Matches(@"enemySecondMember ""Gudrun""\s+\[\d+\] date ""[\d.]+""\s+\[\d+\] enemyFirstMember ""Sigrid""", game.Send("show"));
            // Sending the army stores it under round number 3 in TourneyArmies, with the value 0.
            game.Send("call TourneyScheduleList.SendArmy");
            lock (server.Store.Sync) Assert.Equal(0, server.Store.PlayerByName("Gudrun").TourneyArmies[3]);
        }
    }
}
