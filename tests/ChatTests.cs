// Chat between two players: a message reaches the other's mini chat and open chat popup, also one that arrives together with another; a channel's tab shows that channel's messages.
using System.Threading;
using Xunit;

namespace Tests
{
    public class ChatTests
    {
        [Fact]
        public void MessageReachesOtherPlayerInItsChannel()
        {
            using var server = Game.Server();
            var ingrid = Game.InCity(server, "Ingrid");
            var olaf = Game.InCity(server, "Olaf");
            Until(ingrid, "AVALIABLE_CHANNELS");
            Until(olaf, "AVALIABLE_CHANNELS");
            olaf.Send("call ChatManager.Initialize");
            ingrid.Send("click ChatMiniUI.openButton");
            olaf.Send("click ChatMiniUI.openButton");

            ingrid.Send("type PopupChat.MessegeText Skal");
            ingrid.Send("click PopupChat.SendButton");
            string screen = Until(olaf, "\"Message\":\"Skal\"");
            Assert.Contains("NickName \"Ingrid\"", screen);
            Assert.Contains("Messege \"Skal\"", screen);
            Assert.Contains("MiniText \"<noparse>Ingrid</noparse> : <noparse>Skal</noparse><br>\"", screen);

            ingrid.Send("type PopupChat.MessegeText Heil");
            ingrid.Send("click PopupChat.SendButton");
            ingrid.Send("type PopupChat.MessegeText Odin");
            ingrid.Send("click PopupChat.SendButton");
            Assert.Contains("Messege \"Odin\"", Until(olaf, "\"Message\":\"Odin\""));

            ingrid.Send("click " + ingrid.Find("\"Trade\""));
            ingrid.Send("type PopupChat.MessegeText Furs");
            ingrid.Send("click PopupChat.SendButton");
            Assert.DoesNotContain("Furs", Until(olaf, "\"Message\":\"Furs\""));
            olaf.Send("click " + olaf.Find("\"Trade\""));
            screen = olaf.Send("show");
            Assert.Contains("Messege \"Furs\"", screen);
            Assert.DoesNotContain("Messege \"Skal\"", screen);
            Assert.Contains("MiniText \"<noparse>Ingrid</noparse> : <noparse>Furs</noparse><br>\"", screen);
        }

        /// <summary>Runs the game until its log shows the text (chat lines come in real time), then shows the screen.</summary>
        static string Until(GameSession game, string text)
        {
            for (int i = 0; i < 100 && !game.Transcript.ToString().Contains(text); i++)
            {
                Thread.Sleep(50);
                game.Send("wait 0.1");
            }
            return game.Send("show");
        }
    }
}
