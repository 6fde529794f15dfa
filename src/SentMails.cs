/*
 * Drives the sent-mail tab. It requests the mail summary through a coroutine run on this component
 * and sorts the sent mails newest id first. It shows their total and builds previews that name the
 * recipient instead of the sender. Clicking a preview shows the full text with the buttons hidden.
 * This tab has no read tracking, deletion or reply.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;
using CCGKit;
using CCGKit.Mail;

public class SentMails : MonoBehaviour
{
    public GameObject MailPreviewPrefab;
    public TextMeshProUGUI SentMailsBower;
    public GameObject MailBoxParent;
    public Transform GridParent;
    public GameObject MailFullPrefab;
    public Transform MailFullParent;
    public GameObject NoMessages;

    void OnEnable()
    {
        // Rebuilt from a fresh server reply every time the panel is enabled.
        foreach (Transform child in GridParent)
        {
            Destroy(child.gameObject);
        }
        GetSentMails();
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

    public void GetSentMails()
    {
        ClearMailPreview();
        ClearFullMail();
        // Unlike the news and rewards tabs, the request runs as a coroutine of this component.
        // Deactivating the panel before the reply stops it, and the callback then never runs.
        StartCoroutine(IOManager.Instance.SendRequest<CheckMailsResponse>("CheckMail.do", new SimpleData(), delegate (CheckMailsResponse answer)
        {
            // Descending numeric order: ids "5", "20", "8" become 20, 8, 5. int.Parse throws on a
            // non-integer id.
            answer.SendedMail?.Mails?.Sort((x, x1) => int.Parse(x1.Id).CompareTo(int.Parse(x.Id)));
            Debug.Log(answer);
            SentMailsBower.text = answer.SendedMail.TotalMailsCount;
            if (answer.SendedMail.Mails.Count > 0)
            {
                NoMessages.SetActive(false);
            }
            else
            {
                NoMessages.SetActive(true);
            }
            for (int i = 0; i < answer.SendedMail.Mails.Count; ++i)
            {
                // A per-iteration variable, so each click handler shows its own mail.
                MailData currentMail = answer.SendedMail.Mails[i];
                GameObject tmpMailPreview = Instantiate(MailPreviewPrefab, GridParent, false);
                tmpMailPreview.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ClearFullMail();
                    GetFullMail(currentMail.Text);
                });

                // Passing true makes the row show the recipient's name and icon.
                tmpMailPreview.GetComponent<MailInboxPrefab>().InitiateMailPreview(currentMail, true);
            }

        }));
    }


    /// <summary>
    /// Shows only the body text. Callers clear the previous full view first.
    /// </summary>
    public void GetFullMail(string fullMail)
    {
        GameObject tmpMail = Instantiate(MailFullPrefab, MailFullParent, false);
        tmpMail.GetComponent<MailFullPrefab>().mailFullText.text = fullMail;
        tmpMail.GetComponent<MailFullPrefab>().HideButtons();
    }
}
