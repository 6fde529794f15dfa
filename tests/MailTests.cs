// Mail between two players: sent, unread in the other's inbox, read, answered, deleted; a reward mail claimed; a mail to an unknown name refused.
using System.Linq;
using Xunit;

namespace Tests
{
    public class MailTests
    {
        [Fact]
        public void PlayersSendReadAnswerDeleteAndClaimRewards()
        {
            using var server = Game.Server();
            var freya = Game.InCity(server, "Freya");
            var leif = Game.InCity(server, "Leif");

            freya.Send("call CityScene.OnMailClick");
            freya.Send("click PopupMailBox.SendNew");
            freya.Send("type PopupWriteNewMail.whom Nobody");
            freya.Send("call PopupWriteNewMail.SendMail");
            // A name with no player is refused with a popup naming it, which must be dismissed
            // before writing again.
            Assert.Contains("Message \"There is no player named Nobody.\"", freya.Send("show"));
            freya.Send("click PopupOneButton.button");
            freya.Send("click PopupMailBox.SendNew");
            freya.Send("type PopupWriteNewMail.whom Leif");
            freya.Send("type PopupWriteNewMail.theme Raid at dawn");
            // The body field is reached by its object number, since "type" takes a number from
            // Find as well as a path.
            freya.Send("type " + freya.Find("Body") + " Bring your axe");
            freya.Send("call PopupWriteNewMail.SendMail");
            Assert.DoesNotContain("PopupWriteNewMail", freya.Send("show"));

            leif.Send("call CityScene.OnMailClick");
            string inbox = leif.Send("show");
            // InboxBower counts unread mails: 1 before reading, and 0 once the preview is opened.
            Assert.Contains("InboxBower \"1\"", inbox);
            Assert.Contains("nickName \"Freya\"", inbox);
            leif.Send("click " + leif.Find("MailPreviewPrefab"));
            string read = leif.Send("show");
            Assert.Contains("mailFullText \"Bring your axe\"", read);
            Assert.Contains("InboxBower \"0\"", read);
            // Opening the mail must also set Readed on the server, not only on screen.
            lock (server.Store.Sync) Assert.True(server.Store.PlayerByName("Leif").Mail.Inbox.Single().Readed);

            leif.Send("click MailFullPrefab.Answer");
            string answer = leif.Send("show");
            Assert.Contains("whom \"Freya\"", answer);
            // Answer fills in the sender and puts "RE:" without a space before the old theme.
            Assert.Contains("theme \"RE:Raid at dawn\"", answer);
            leif.Send("call PopupWriteNewMail.SendMail");
            leif.Send("click MailFullPrefab.Delete");
            Assert.DoesNotContain("Raid at dawn", leif.Send("show"));
            lock (server.Store.Sync)
            {
                Assert.Empty(server.Store.PlayerByName("Leif").Mail.Inbox);
                Assert.Equal("RE:Raid at dawn", server.Store.PlayerByName("Freya").Mail.Inbox.Single().Header);
                // Deleting empties Leif's inbox, while Freya's store holds the reply and a
                // notification count of 1.
                Assert.Equal(1, server.Store.PlayerByName("Freya").Notification.Mails);
            }

            // The test needs the first mail on the Rewards tab to give 300 Money.
            leif.Send("click " + leif.Find("\"Rewards\""));
            leif.Send("click " + leif.Find("MailPreviewPrefab"));
            int money;
            // Money is read before the claim so that the check is relative: the result must be the
            // old amount plus 300.
            lock (server.Store.Sync) money = server.Store.PlayerByName("Leif").Resource("Money");
            leif.Send("click MailFullPrefab.GetRewards");
            Assert.Contains("(PopupReward)", leif.Send("show"));
            lock (server.Store.Sync) Assert.Equal(money + 300, server.Store.PlayerByName("Leif").Resource("Money"));

            freya.Send("call PopupMailBox.Close");
            // Once the mailbox is closed, Freya's City badge shows the single unread reply.
            Assert.Matches("Mail \\(ButtonWithBower\\)\\s+\\[\\d+\\] Bower \"1\"", freya.Send("show"));
        }
    }
}
