// Stand-in of the game's server: the mail controllers (CheckMail.do, SendMail.do, MarkMailAsReaded.do, DeleteMail.do, ObtainMailAttachments.do, ObtainAllMailRewards.do) over a mailbox kept per player.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>The player's mails; made when first used, with copies of the news and reward mails of data/mail.json.</summary>
        public MailBoxRecord Mail;
    }

    public partial class Store
    {
        public int NextMailId = 1;
    }

    public class MailBoxRecord
    {
        public List<MailRecord> Inbox = new List<MailRecord>();
        public List<MailRecord> Sent = new List<MailRecord>();
        public List<MailRecord> News = new List<MailRecord>();
        public List<MailRecord> Rewards = new List<MailRecord>();

        public IEnumerable<MailRecord> All { get { return Inbox.Concat(Sent).Concat(News).Concat(Rewards); } }
    }

    public class MailRecord
    {
        public int Id;
        public bool Readed;
        public string Header, Text, Date, FromName, ToName, FromGraphic, ToGraphic;
        public int FromID;
        /// <summary>The rewards of a reward mail, in the client's ResourceStringData shape.</summary>
        public List<JObject> Attachments = new List<JObject>();
    }

    public partial class Controllers
    {
        /// <summary>SimpleData -> CheckMailsResponse: PlayersMail, SendedMail, NewsMail, Rewards, each {Mails, TotalMailsCount, UnreadedMailsCount}.</summary>
        [Controller("CheckMail.do")]
        JObject CheckMail(Call call)
        {
            MailBoxRecord box = MailBox(call, call.Player);
            JObject answer = call.Ok();
            answer["PlayersMail"] = MailList(box.Inbox);
            answer["SendedMail"] = MailList(box.Sent);
            answer["NewsMail"] = MailList(box.News);
            answer["Rewards"] = MailList(box.Rewards);
            return answer;
        }

        /// <summary>SendMailRequest -> SendMailResponse: to the player of toID when useToID, else of toName (none: PLAYER_NOT_FOUND); into its inbox and the sender's sent mails.</summary>
        [Controller("SendMail.do")]
        JObject SendMail(Call call)
        {
            PlayerRecord from = call.Player;
            PlayerRecord to = call.Bool("useToID") ? call.Store.PlayerById(call.Int("toID")) : call.Store.PlayerByName(call.Str("toName"));
            if (to == null)
                return call.Error("PLAYER_NOT_FOUND", "There is no player named " + call.Str("toName") + ".");
            var mail = new MailRecord
            {
                Header = call.Str("header", ""), Text = call.Str("text", ""), Date = call.Store.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                FromID = from.PlayerId, FromName = from.Name, FromGraphic = from.Avatar, ToName = to.Name, ToGraphic = to.Avatar,
            };
            MailBox(call, to).Inbox.Add(Copy(call, mail, false));
            MailBox(call, from).Sent.Add(Copy(call, mail, true));
            from.Did("SEND_MAIL", call.Store.Now);
            Badges(call, to);
            JObject answer = call.Ok();
            answer["Succes"] = "true";
            return answer;
        }

        [Controller("MarkMailAsReaded.do")]
        JObject MarkMailAsReaded(Call call)
        {
            MailRecord mail = MailBox(call, call.Player).All.FirstOrDefault(m => m.Id == call.Int("mailID"));
            if (mail != null) mail.Readed = true;
            return call.Ok();
        }

        [Controller("DeleteMail.do")]
        JObject DeleteMail(Call call)
        {
            MailBoxRecord box = MailBox(call, call.Player);
            foreach (List<MailRecord> list in new[] { box.Inbox, box.Sent, box.News, box.Rewards })
                list.RemoveAll(m => m.Id == call.Int("mailID"));
            return call.Ok();
        }

        /// <summary>GetRewardsfromMailRequest -> EmptyResponseOld: the reward mail's attachments go to the player (ObtainedRewards) and the mail is gone.</summary>
        [Controller("ObtainMailAttachments.do")]
        JObject ObtainMailAttachments(Call call)
        {
            return ObtainRewards(call, MailBox(call, call.Player).Rewards.Where(m => m.Id == call.Int("mailID")).ToList());
        }

        [Controller("ObtainAllMailRewards.do")]
        JObject ObtainAllMailRewards(Call call)
        {
            return ObtainRewards(call, MailBox(call, call.Player).Rewards.ToList());
        }

        static JObject ObtainRewards(Call call, List<MailRecord> mails)
        {
            PlayerRecord player = call.Player;
            var rewards = mails.SelectMany(m => m.Attachments).ToList();
            foreach (JObject reward in rewards)
                player.Resources[(string)reward["Type"]] = player.Resource((string)reward["Type"]) + int.Parse((string)reward["Count"]);
            player.Mail.Rewards.RemoveAll(mails.Contains);
            JObject answer = call.Ok();
            answer["ObtainedRewards"] = new JArray(rewards.Select(r => r.DeepClone()));
            return answer;
        }

        static MailBoxRecord MailBox(Call call, PlayerRecord player)
        {
            if (player.Mail != null) return player.Mail;
            player.Mail = call.Game.Read("mail.json").ToObject<MailBoxRecord>();
            foreach (MailRecord mail in player.Mail.All)
            {
                mail.Id = call.Store.NextMailId++;
                mail.ToName = player.Name;
                mail.Date = call.Store.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            return player.Mail;
        }

        static MailRecord Copy(Call call, MailRecord mail, bool readed)
        {
            MailRecord copy = JObject.FromObject(mail).ToObject<MailRecord>();
            copy.Id = call.Store.NextMailId++;
            copy.Readed = readed;
            return copy;
        }

        /// <summary>The client's MailBoxData, with each mail as MailData (numbers and flags as text).</summary>
        static JObject MailList(List<MailRecord> mails)
        {
            return new JObject
            {
                ["Mails"] = new JArray(mails.Select(m => new JObject
                {
                    ["Id"] = m.Id.ToString(), ["Readed"] = m.Readed ? "true" : "false", ["Header"] = m.Header, ["Text"] = m.Text, ["Date"] = m.Date,
                    ["FromID"] = m.FromID.ToString(), ["FromName"] = m.FromName, ["ToName"] = m.ToName,
                    ["FromGaraphicPartName"] = m.FromGraphic, ["ToGaraphicPartName"] = m.ToGraphic, ["Attachments"] = new JArray(m.Attachments),
                })),
                ["TotalMailsCount"] = mails.Count.ToString(),
                ["UnreadedMailsCount"] = mails.Count(m => !m.Readed).ToString(),
            };
        }
    }
}
