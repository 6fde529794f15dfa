/*
 * Compose-mail popup. GetMailData pre-fills it as a reply: it locks the recipient field, prefixes
 * the header with "RE:" and stores the sender id. SendMail copies the fields into a request for
 * "SendMail.do" and closes the popup once the server answers.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using CCGKit;

public class PopupWriteNewMail : Popup
{
	public TMP_InputField whom;
	public TMP_InputField theme;
	public TextMeshProUGUI mailText;
	public string senderId;
    public Button CancelButton;
    public Button SendButton;

	public void GetMailData(string whom, string theme, string mailText,string senderId)
	{
		this.whom.GetComponent<TMP_InputField>().text = whom;
        // The prefix is added on every call, so replying to "RE:Hi" gives "RE:RE:Hi".
        this.theme.GetComponent<TMP_InputField>().text = "RE:"+theme;
		this.senderId = senderId;
		this.whom.GetComponent<TMP_InputField>().interactable = false;
	}

	public void SendMail()
	{
		var request = new SendMailRequest();
		request.toName = whom.text;
		request.header = theme.text;
		request.text = mailText.text;
		Debug.Log("senderid is:"+senderId);
		// "noid" or an empty id addresses by name, giving useToID "false" and toID "0". An id such
		// as "42" gives useToID "true" and toID "42". Both flags are sent as strings.
		if (senderId =="noid" || string.IsNullOrEmpty(senderId))
		{
			request.useToID = "false";
			request.toID = "0";
		}
		else
		{
			request.useToID = "true";
			request.toID = senderId;
		}
		
		IOManager.Instance.SendNewRequest<SendMailResponse>("SendMail.do", request, delegate (SendMailResponse answer)
		{
            // The popup stays open until a reply arrives.
            Close();
		});

	}

	/// <summary>
	/// Every field is a string. The session id comes from the SimpleData base.
	/// </summary>
	public class SendMailRequest : SimpleData
	{
		public string toName;
		public string useToID;
		public string toID;
		public string header;
		public string text;
	}

	public class SendMailResponse : BaseResponseOld
	{
		public string Succes;
	}
}
