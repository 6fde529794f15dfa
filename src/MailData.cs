using System.Collections.Generic;
using CCGKit;

namespace CCGKit.Mail
{
    /// <summary>
    /// Answer of CheckMail.do: the player's inbox, sent mails, news and reward mails.
    /// </summary>
    public class CheckMailsResponse : BaseResponse
    {
        public MailBoxData PlayersMail;
        public MailBoxData SendedMail;
        public MailBoxData NewsMail;
        public MailBoxData Rewards;
    }

    /// <summary>
    /// One mail list with its counters; the counters come as text, as they are shown.
    /// </summary>
    public class MailBoxData
    {
        public List<MailData> Mails;
        public string TotalMailsCount;
        public string UnreadedMailsCount;
    }

    /// <summary>
    /// One mail. Id and Readed are text ("true"/"false"); Attachments are the rewards of a reward mail.
    /// </summary>
    public class MailData
    {
        public string Id;
        public string Readed;
        public string Header;
        public string Text;
        public string Date;
        public string FromID;
        public string FromName;
        public string ToName;
        public string FromGaraphicPartName;
        public string ToGaraphicPartName;
        public List<ResourceStringData> Attachments;
    }

    public class SetMailReadedRequest : SimpleData
    {
        public string mailID;
    }

    public class DeleteMailRequest : SimpleData
    {
        public string mailID;
    }

    public class GetRewardsfromMailRequest : SimpleData
    {
        public string mailID;
    }
}
