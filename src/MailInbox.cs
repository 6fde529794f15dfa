/*
 * Drives the inbox tab of the mail window. Each time it is enabled it asks the server for the mail
 * summary ("CheckMail.do"), sorts the player's mails newest id first, fills the four counter
 * labels and builds one clickable preview per mail under GridParent. Clicking a preview replaces
 * the open full mail under MailFullParent. For an unread mail, the click also reports the read to
 * the server and updates the read mark and unread counter locally. The full view wires Delete to a
 * server delete that reloads the list on reply, and Answer to the reply popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;
using CCGKit;
using CCGKit.Mail;

public class MailInbox : MonoBehaviour
{
    public GameObject MailPreviewPrefab;
    public TextMeshProUGUI InboxBower;
    public TextMeshProUGUI SentMailsBower;
    public TextMeshProUGUI NewsBower;
    public TextMeshProUGUI RewardsBower;
    public GameObject MailBoxParent;
    public Transform GridParent;
    public GameObject MailFullPrefab;
    public Transform MailFullParent;
    public GameObject NoMessages;
    public GameObject NewMailPrefab;
    public Transform NewMailParent;

    void OnEnable()
    {
        // The list is rebuilt from a fresh server reply every time the panel becomes active, so
        // stale previews are never reused.
        foreach (Transform child in GridParent)
        {
            Destroy(child.gameObject);
        }
        GetInboxMails();
    }

    public void ClearMailPreview()
    {
        foreach (Transform child in GridParent)
        {
            Destroy(child.gameObject);
        }
    }

    public void ClearFullMail()
    {
        foreach (Transform child in MailFullParent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The empty callback means nothing waits for the server to confirm; the preview click updates
    /// the UI itself.
    /// </summary>
    public void SetMailReaded(string mailID)
    {
        SetMailReadedRequest request = new SetMailReadedRequest();
        request.mailID = mailID;
        StartCoroutine(IOManager.Instance.SendRequest<EmptyResponseOld>("MarkMailAsReaded.do", request, result => { }));
    }


    public void GetInboxMails()
    {
        ClearMailPreview();
        ClearFullMail();
        IOManager.Instance.SendNewRequest<CheckMailsResponse>("CheckMail.do", new SimpleData(), delegate (CheckMailsResponse answer)
        {
            // Comparing x1 against x sorts in descending order of the numeric id, so ids "7",
            // "12", "9" become 12, 9, 7. Parsing as int avoids string order, which would put "9"
            // before "12". A non-numeric id makes int.Parse throw inside the callback.
            answer.PlayersMail?.Mails?.Sort((x, x1) => int.Parse(x1.Id).CompareTo(int.Parse(x.Id)));
            Debug.Log(answer);

            // Only the inbox label shows the unread count. The other three labels show totals.
            InboxBower.text = answer.PlayersMail.UnreadedMailsCount;
            SentMailsBower.text = answer.SendedMail.TotalMailsCount;
            NewsBower.text = answer.NewsMail.TotalMailsCount;
            RewardsBower.text = answer.Rewards.TotalMailsCount;
            if (answer.PlayersMail.Mails.Count > 0)
            {
                NoMessages.SetActive(false);
            }
            else
            {
                NoMessages.SetActive(true);
            }
            for (int i = 0; i < answer.PlayersMail.Mails.Count; ++i)
            {
                MailData currentMail = answer.PlayersMail.Mails[i];
                GameObject tmpMailPreview = Instantiate(MailPreviewPrefab);
                tmpMailPreview.transform.SetParent(GridParent, false);
                // currentMail and tmpMailPreview are declared inside the loop, so each listener
                // keeps its own mail and preview rather than the last one.
                tmpMailPreview.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ClearFullMail();
                    GetFullMail(currentMail);
                    // Readed is a string, not a bool, so only the exact text "false" counts as
                    // unread.
                    if (currentMail.Readed == "false")
                    {
                        SetMailReaded(currentMail.Id);
                        tmpMailPreview.GetComponent<MailInboxPrefab>().Readedmark.SetActive(true);
                        // The guard keeps the label from going below zero. For example, "3"
                        // becomes "2", while "0" stays "0".
                        if (int.Parse(InboxBower.text)>0)
                        {
                            InboxBower.text = (int.Parse(InboxBower.text) - 1).ToString() ;
                           
                        }
                        // Marking the local copy read stops a second click from resending the
                        // request and decrementing the counter again.
                        currentMail.Readed = "true";
                    }

                });

                tmpMailPreview.GetComponent<MailInboxPrefab>().InitiateMailPreview(currentMail);
            }

        });
    }

    /// <summary>
    /// This does not clear earlier full views itself. Callers run ClearFullMail first so only one
    /// is shown.
    /// </summary>
    public void GetFullMail(MailData data)
    {
        GameObject tmpMail = Instantiate(MailFullPrefab, MailFullParent, false);
        tmpMail.GetComponent<MailFullPrefab>().mailFullText.text = data.Text;
        tmpMail.GetComponent<MailFullPrefab>().ShowAnswerAndDeleteButtons();
        tmpMail.GetComponent<MailFullPrefab>().Delete.onClick.AddListener(delegate
        {
            // The list reload runs only after the server answers, while the full view is removed
            // at once.
            DeleteMail(data.Id);
            ClearFullMail();
        });
        tmpMail.GetComponent<MailFullPrefab>().Answer.onClick.AddListener(delegate
        {
            AnswerMail(data.FromName, data.Header, data.Text, data.FromID);
        });
    }

    public void DeleteMail(string id)
    {
        DeleteMailRequest request = new DeleteMailRequest();
        request.mailID = id;
        StartCoroutine(IOManager.Instance.SendRequest<EmptyResponseOld>("DeleteMail.do", request, result => GetInboxMails()));
    }

    /// <summary>
    /// Opens the reply popup and hands it the sender's name, header, text and id. The popup locks
    /// the recipient and prefixes the header with "RE:".
    /// </summary>
    public void AnswerMail(string whom, string theme, string mailText, string id)
    {
        GameController.Instance.scene.OpenPopup<PopupWriteNewMail>("PopupWriteNewMail", delegate (PopupWriteNewMail popup)
        {
            popup.GetMailData(whom, theme, mailText, id);
        }, true);
    }

    public void SendMail()
    {
        GameObject tmpNewMail = Instantiate(NewMailPrefab, NewMailParent, false);
        // "noid" tells PopupWriteNewMail.SendMail to address the mail by name only, with useToID
        // set to "false".
        tmpNewMail.GetComponent<PopupWriteNewMail>().senderId = "noid";

    }
}
