/*
 * Fills one mail preview row with its header, date and correspondent name, and hides the read mark
 * when the mail is unread. The MailData overload also sets the row's icon from the game's graphics
 * lookup.
 */
using UnityEngine;
using TMPro;
using CCGKit;
using CCGKit.Mail;
using UnityEngine.UI;

public class MailInboxPrefab : MonoBehaviour
{
    public Transform mailPreview;
    public TextMeshProUGUI theme;
    public TextMeshProUGUI date;
    public TextMeshProUGUI nickName;
    public Image Icon;
    public TextMeshProUGUI id;
    public GameObject Readedmark;

    public void InitiateMailPreview(string theme, string textPreview, string date, string nickName, string id, string readed)
    {
        this.theme.text = theme;
        this.date.text = date;
        this.nickName.text = nickName;
        // Only the exact string "false" hides the mark. Any other value leaves it as it was.
        if (readed =="false")
        {
            Readedmark.SetActive(false);
        }
    }

    public void InitiateMailPreview(MailData data, bool isSelfSended = false)
    {
        theme.text = data.Header;
        date.text = data.Date;
        // isSelfSended switches the row to the recipient's name and icon, which the sent list
        // uses.
        nickName.text = isSelfSended ? data.ToName : data.FromName;
        if (data.Readed =="false")
        {
            Readedmark.SetActive(false);
        }

        var icon = GameController.Instance.graphics.GetCardIcon(isSelfSended ? data.ToGaraphicPartName : data.FromGaraphicPartName);
        // When the lookup returns null, the image keeps its existing sprite and material.
        // Otherwise Item1 supplies the sprite and Item2 the material.
        if (icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;

        }

    }
}
