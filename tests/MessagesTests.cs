// What the server tells the player: a found card and dialogs in turn (the first stash card's, which lead to the stash tutorial), an error's text.
using Xunit;

namespace Tests
{
    public class MessagesTests
    {
        [Fact]
        public void ShowsFoundCardDialogsInTurnAndErrors()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Eir");
            game.Send("call CityScene.OnPortalClick");
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            // Same way into the Fishing Village region as in ItemsTests: the clickable entry is
            // the object numbered just before its Name label.
            game.Send("click " + (game.Find("Name \"Fishing Village\"") - 1));
            game.Send("call SearchScene.OnSearchButtonClick");
            game.Send("wait 3");
            game.Send("call SearchScene.OnSearchButtonClick");
            // The card is expected after the second search, which comes after 3 seconds of
            // waiting.
            Assert.Contains("nameText \"Raven Scout\"", game.Send("show"));
            game.Send("click PopupFindCard.button");
            string first = game.Send("show");
            Assert.Contains("Message \"Well found! The cards you find wait in your stash, in the barracks.\"", first);
            // The dialogs come one at a time, so the TutorStash dialog must not show until the
            // first is closed.
            Assert.DoesNotContain("TutorStash", first);
            game.Send("click PopupDialog.SinglButton");
            Assert.Contains("Message \"Come, I will show you your stash. TutorStash\"", game.Send("show"));
            game.Send("click PopupDialog.SinglButton");
            string tutor = game.Send("show");
            Assert.Contains("[1] BarracksScene (BarracksScene)", tutor);
            // The stash tutorial hides the tabs and the army, leaving only the stash.
            Assert.DoesNotContain("TabsBar", tutor);
            Assert.DoesNotContain("Army (ArmyManager)", tutor);
            // The card name is searched only after the Stash object, so it must be listed in the
            // stash; if Stash is missing, IndexOf gives -1 and Substring throws, which fails the
            // test.
            Assert.Contains("nameText \"Raven Scout\"", tutor.Substring(tutor.IndexOf("Stash (StashManager)")));

            game.Send("click BarracksScene.HomeButton");
            game.Send("call CityScene.OnPortalClick");
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            // Region 1's reward is marked taken in the store, so GetRewards receives the server's
            // error text.
            lock (server.Store.Sync) server.Store.PlayerByName("Eir").RegionRewardsTaken.Add(1);
            game.Send("click SinglWorldManager.GetRewardsButton");
            Assert.Contains("Message \"The reward of this region is already taken.\"", game.Send("show"));
        }
    }
}
