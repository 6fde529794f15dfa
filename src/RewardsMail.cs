/*
 * Drives the rewards tab. It fetches the mail summary, sorts the reward mails newest id first,
 * shows their total and builds one clickable preview per reward mail. It shows the "get all"
 * button only when at least one reward mail exists. Opening a mail hides that button and shows the
 * mail's text and attachments with a claim button. Claiming one mail or all of them sends a
 * request, and the server's answer reloads the list and closes the full view. Disabling the panel
 * hides the "get all" button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;
using CCGKit;
using CCGKit.Mail;

public class RewardsMail : MonoBehaviour
{
    public GameObject MailPreviewPrefab;
    public TextMeshProUGUI RewardMailsBower;
    public GameObject MailBoxParent;
    public Transform GridParent;
    public GameObject MailFullPrefab;
    public Transform MailFullParent;
    public GameObject NoMessages;
    public Button GetAllTheRewards;

    void OnEnable()
    {
        // Rebuilt from a fresh server reply on every enable.
        foreach (Transform child in GridParent)
        {
            Destroy(child.gameObject);
        }
        GetRewardsMails();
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

    public void GetRewardsMails()
    {
        ClearMailPreview();
        ClearFullMail();
        IOManager.Instance.SendNewRequest<CheckMailsResponse>("CheckMail.do", new SimpleData(), delegate (CheckMailsResponse answer)
        {
            // Descending by numeric id: "2", "11", "4" becomes 11, 4, 2. A non-integer id makes
            // int.Parse throw.
            answer.Rewards?.Mails?.Sort((x, x1) => int.Parse(x1.Id).CompareTo(int.Parse(x.Id)));
            Debug.Log(answer);
            RewardMailsBower.text = answer.Rewards.TotalMailsCount;
            if (answer.Rewards.Mails.Count > 0)
            {
                NoMessages.SetActive(false);
                // The "get all" button is tied to the list: visible with one or more reward mails,
                // hidden when there are none.
                GetAllTheRewards.gameObject.SetActive(true);
            }
            else
            {
                NoMessages.SetActive(true);
                GetAllTheRewards.gameObject.SetActive(false);
            }
            for (int i = 0; i < answer.Rewards.Mails.Count; ++i)
            {
                // A per-iteration variable, so each preview opens its own mail.
                MailData currentMail = answer.Rewards.Mails[i];
                GameObject tmpMailPreview = Instantiate(MailPreviewPrefab, GridParent, false);
                tmpMailPreview.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ClearFullMail();
                    GetFullMail(currentMail);
                });

                tmpMailPreview.GetComponent<MailInboxPrefab>().InitiateMailPreview(currentMail);
            }

        });
    }

    public void GetFullMail(MailData mail)
    {
        // Hidden while a single mail is open. It comes back only when a later reload finds reward
        // mails.
        GetAllTheRewards.gameObject.SetActive(false);
        MailFullPrefab tmpMail = Instantiate(MailFullPrefab, MailFullParent, false).GetComponent<MailFullPrefab>();
        tmpMail.mailFullText.text = mail.Text;
        tmpMail.HideButtons();
        // The mail's attachments are handed to the full view, which lists them as rewards.
        tmpMail.PopulateWithRewards(mail.Attachments);
        tmpMail.GetRewards.onClick.AddListener(delegate
        {
            // Captures this mail's id, so the claim button claims only the open mail.
            GetRewardsFromMail(mail.Id);
        });

    }
    public void GetRewardsFromMail(string mailId)
    {
        GetRewardsfromMailRequest request = new GetRewardsfromMailRequest();
        request.mailID = mailId;
        IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainMailAttachments.do", request, delegate (EmptyResponseOld answer)
        {
            // The reload runs in the callback, so the list reflects the server state after the
            // claim.
            GetRewardsMails();
            ClearFullMail();
        });
    }
    /// <summary>
    /// Claims all reward mails in one request, then rebuilds the view the same way a single claim
    /// does.
    /// </summary>
    public void GetAllRewardsFromMails()
    {
        IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainAllMailRewards.do", new SimpleData(), delegate (EmptyResponseOld answer)
        {
            GetRewardsMails();
            ClearFullMail();
        });
    }

    void OnDisable()
    {
        // Keeps the button hidden when the panel is re-enabled, until the next reply decides its
        // state.
        GetAllTheRewards.gameObject.SetActive(false);
    }
}
