// The scene table's mail part: the mailbox's tabs under a TabController, and the body field of a new mail.
using System.Collections.Generic;
using CCGKit.GUI;
using TMPro;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The mailbox gets four content objects with only Inbox active. A Tabs TabController finds
        /// its siblings through its parent and lists them as Inbox, News, Sent, Rewards.
        /// </summary>
        static partial void Mail()
        {
            Prefab("_Popups/PopupMailBox",
                new ObjectSpec("Inbox", typeof(MailInbox)), new ObjectSpec("News", typeof(NewsMail)) { Active = false },
                new ObjectSpec("Sent", typeof(SentMails)) { Active = false }, new ObjectSpec("Rewards", typeof(RewardsMail)) { Active = false },
                new ObjectSpec("Tabs", typeof(TabController))
                {
                    Setup = go => go.GetComponent<TabController>().ContentTabs = new List<GameObject>
                        { go.transform.parent.Find("Inbox").gameObject, go.transform.parent.Find("News").gameObject,
                          go.transform.parent.Find("Sent").gameObject, go.transform.parent.Find("Rewards").gameObject }
                });
            // The Body field displays its text through the popup's mailText component, so text set
            // on Body appears there.
            Prefab("_Popups/PopupWriteNewMail", new ObjectSpec("Body", typeof(TMP_InputField))
            {
                Setup = go => go.GetComponent<TMP_InputField>().textComponent = go.transform.parent.GetComponent<PopupWriteNewMail>().mailText
            });
        }
    }
}
