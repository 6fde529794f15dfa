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
        this.theme.GetComponent<TextMeshProUGUI>().text = theme;
        this.date.GetComponent<TextMeshProUGUI>().text = date;
        this.nickName.GetComponent<TextMeshProUGUI>().text = nickName;
        if (readed =="false")
        {
            Readedmark.SetActive(false);
        }
    }

    public void InitiateMailPreview(MailData data, bool isSelfSended = false)
    {
        theme.GetComponent<TextMeshProUGUI>().text = data.Header;
        date.GetComponent<TextMeshProUGUI>().text = data.Date;
        nickName.GetComponent<TextMeshProUGUI>().text = isSelfSended ? data.ToName : data.FromName;
        if (data.Readed =="false")
        {
            Readedmark.SetActive(false);
        }

        var icon = GameController.Instance.graphics.GetCardIcon(isSelfSended ? data.ToGaraphicPartName : data.FromGaraphicPartName);
        if (icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;

        }

    }
}
