/*
 * Drives the news tab. It requests the same mail summary as the other tabs through "CheckMail.do"
 * but uses only the news list, sorted newest id first. It shows that list's total and builds one
 * clickable preview per news mail. A preview opens the full text with the answer and delete
 * buttons hidden. A Delete listener is still attached, which sends the delete and reloads the
 * list.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;
using CCGKit;
using CCGKit.Mail;

public class NewsMail : MonoBehaviour
{
    public GameObject MailPreviewPrefab;
    public TextMeshProUGUI NewsMailBower;
    public GameObject MailBoxParent;
    public Transform GridParent;
    public GameObject MailFullPrefab;
    public Transform MailFullParent;
    public GameObject NoMessages;

    void OnEnable()
    {
        // The panel is rebuilt from a fresh server reply every time it is enabled.
        foreach (Transform child in GridParent)
        {
            Destroy(child.gameObject);
        }
        GetNewsMails();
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

    public void GetNewsMails()
    {
        ClearMailPreview();
        ClearFullMail();
        IOManager.Instance.SendNewRequest<CheckMailsResponse>("CheckMail.do", new SimpleData(), delegate (CheckMailsResponse answer)
        {
            // x1 is compared against x, so the order is descending by numeric id. For example, ids
            // "3", "10", "5" become 10, 5, 3. int.Parse throws if an id is not a plain integer.
            answer.NewsMail?.Mails?.Sort((x, x1) => int.Parse(x1.Id).CompareTo(int.Parse(x.Id)));
            Debug.Log(answer);
            NewsMailBower.text = answer.NewsMail.TotalMailsCount;
            // The "no messages" placeholder is shown only when the news list is empty.
            if (answer.NewsMail.Mails.Count > 0)
            {
                NoMessages.SetActive(false);
            }
            else
            {
                NoMessages.SetActive(true);
            }
            for (int i = 0; i < answer.NewsMail.Mails.Count; ++i)
            {
                // Declared inside the loop so each click handler keeps its own mail's text and id.
                MailData currentMail = answer.NewsMail.Mails[i];
                GameObject tmpMailPreview = Instantiate(MailPreviewPrefab, GridParent, false);
                tmpMailPreview.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ClearFullMail();
                    GetFullMail(currentMail.Text, currentMail.Id);
                });

                tmpMailPreview.GetComponent<MailInboxPrefab>().InitiateMailPreview(currentMail);
            }

        });
    }

    public void GetFullMail(string fullMail,string mailID)
    {
        GameObject tmpMail = Instantiate(MailFullPrefab, MailFullParent, false);
        tmpMail.GetComponent<MailFullPrefab>().mailFullText.text = fullMail;
        // Unlike the inbox, news mails open with HideButtons rather than
        // ShowAnswerAndDeleteButtons.
        tmpMail.GetComponent<MailFullPrefab>().HideButtons();
        tmpMail.GetComponent<MailFullPrefab>().Delete.onClick.AddListener(delegate
        {
            // The reload is issued right after the delete request is sent, not from its callback
            // as in the inbox tab. The two requests therefore go out back to back.
            DeleteMail(mailID);
            GetNewsMails();
            ClearFullMail();
        });
    }

    public void DeleteMail(string id)
    {
        DeleteMailRequest request = new DeleteMailRequest();
        request.mailID = id;
        // The empty callback means the caller gets no signal when the delete finishes.
        IOManager.Instance.SendNewRequest<EmptyResponseOld>("DeleteMail.do", request, result => { });
    }
}
