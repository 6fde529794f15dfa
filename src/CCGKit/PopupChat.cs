/*
 * Shows the chat messages of the current default channel and lets the player send new ones.
 * MakeWindowUI must run first: it measures the canvas width, creates the message list and builds
 * one tab per channel. Switching tabs clears the view, stores the new default channel and refills
 * the view from ChatManager's history. OnEnable subscribes AddMessage to ChatManager's NewMessage,
 * so incoming messages for the default channel are appended live. Closing or destroying the popup
 * removes that subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using TMPro;
using CCGKit.GUI;
using UnityEngine.Events;
using DG.Tweening;


namespace CCGKit
{
    public class PopupChat : Popup
    {
        public Transform Content;
        public TabController Tabs;
        public Button SendButton;
        public TMP_InputField MessegeText;
        public Button CloseButton;
        public GameObject MessagePrefab;
        public ScrollRect scrollRect;
        public Canvas canvas;


        /// <summary>
        /// Created in MakeWindowUI, so AddMessage and PopulateWithInfo depend on that call having
        /// happened.
        /// </summary>
        private List<GameObject> MessegesUI;
        private Action<ChatResponce> NewMessageDelegate;
        /// <summary>
        /// Canvas width measured in MakeWindowUI and used as the width of each message row.
        /// </summary>
        private float canvasSize;


        [System.Serializable]
        public class stringEvent : UnityEvent<string> { }
            
        /// <summary>
        /// The same delegate instance is kept so that the close and destroy handlers can
        /// unsubscribe exactly it.
        /// </summary>
        private void OnEnable()
        {
            NewMessageDelegate = new Action<ChatResponce>(AddMessage);
            ChatManager.Instance.NewMessage += NewMessageDelegate;
        }

        public void PopulateWithInfo()
        {

            foreach (ChatResponce messege in ChatManager.Instance.chatMesseges)
            {
                if (messege.Channel == Player.Instance.config.DefaultChatChanel)
                {
                    GameObject newMessage = GameObject.Instantiate(MessagePrefab);
                    ChatMessegePrefab cm = newMessage.GetComponent<ChatMessegePrefab>();
                    cm.NickName.text = messege.FromPlayer;
                    cm.Time.text = messege.Time;
                    Tuple<Sprite, Material> iconInfo = GameController.Instance.graphics.GetCardIcon(messege.Graphic);
                    cm.Icon.sprite = iconInfo.Item1;
                    cm.Icon.material = iconInfo.Item2;
                    // Messages in this colour keep their text as is; any other colour is prefixed
                    // with a TextMeshPro colour tag built from color_html.
                    if (messege.color_html == "#FFFF66")
                    {
                        cm.Messege.text = messege.Message;
                    }
                    else
                    {
                        cm.Messege.text = "<" + messege.color_html + ">" + messege.Message;
                    }
                    newMessage.transform.SetParent(Content, false);
                    newMessage.transform.SetAsLastSibling();
                    // Stretches the row to the full canvas width, measured from the left edge.
                    newMessage.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, canvasSize);
                    MessegesUI.Add(newMessage);
                }            
            }
            // Forces a layout pass so the last row's anchoredPosition is current before the
            // content is moved to bring it into view.
            Canvas.ForceUpdateCanvases();
            if (MessegesUI.Count > 0)
            {
                Content.GetComponent<RectTransform>().anchoredPosition = -MessegesUI.Last().GetComponent<RectTransform>().anchoredPosition;
            }
        }

        public void AddMessage(ChatResponce message)
        {
            Debug.Log("Delegate is working");
            if (message.Channel == Player.Instance.config.DefaultChatChanel)
            {
                GameObject newMessage = GameObject.Instantiate(MessagePrefab);
                ChatMessegePrefab cm = newMessage.GetComponent<ChatMessegePrefab>();
                cm.NickName.text = message.FromPlayer;
                cm.Time.text = message.Time;
                Tuple<Sprite, Material> iconInfo = GameController.Instance.graphics.GetCardIcon(message.Graphic);
                cm.Icon.sprite = iconInfo.Item1;
                cm.Icon.material = iconInfo.Item2;
                if(message.color_html == "#FFFF66")
                {
                    cm.Messege.text = message.Message;
                }
                else
                {
                    cm.Messege.text ="<" + message.color_html + ">" + message.Message; 
                }
                newMessage.transform.SetParent(Content, false);
                // Live messages size their row from the right edge, while history rows use the
                // left edge.
                newMessage.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, canvasSize);
                MessegesUI.Add(newMessage);
                Canvas.ForceUpdateCanvases();
                // Shifts the content by the negative of the newest row's position to bring it into
                // view.
                Content.GetComponent<RectTransform>().anchoredPosition = - MessegesUI.Last().GetComponent<RectTransform>().anchoredPosition;
            }
        }

        /// <summary>
        /// Destroys each row object as well as clearing the list, so switching tabs does not leave
        /// orphaned rows under Content.
        /// </summary>
        private void ClearChat()
        {
            foreach (GameObject message in MessegesUI)
            {
                Destroy(message);
            }
            MessegesUI.Clear();
        }

        public void MakeWindowUI()
        {
            CloseButton.onClick.AddListener(OnCloseButtonClick);
            SendButton.onClick.AddListener(OnSendButtonClick);
            stringEvent TabEvent = new stringEvent();
            // Changing tabs makes the chosen channel the default, refills the view from history
            // and refreshes the mini chat to match.
            TabEvent.AddListener((string channel) =>
            {
                ClearChat();
                Player.Instance.config.SetDefaultChatChannel(channel);
                PopulateWithInfo();
                ChatManager.Instance.MiniChatForceUpdate();
            });

            canvasSize = canvas.GetComponent<RectTransform>().rect.width;
            MessegesUI = new List<GameObject>();

            foreach (string chanel in Player.Instance.config.ChatChannels)
            {
                GameObject createdTab = Tabs.AddTab(chanel, TabEvent);
                if (chanel == Player.Instance.config.DefaultChatChanel)
                {
                    // The tab of the current default channel becomes the active tab when the
                    // window opens.
                    Tabs.currentTab = createdTab.transform;
                    Tabs.SetActiveWithSameContent(createdTab);
                }
            }

        }

        void OnCloseButtonClick()
        {
            Close();
            // Unsubscribes on close so a hidden popup stops receiving messages; OnDestroy repeats
            // this in case the popup is destroyed without closing.
            if (NewMessageDelegate != null)
            {
                if (ChatManager.Instance.NewMessage != null)
                {
                    ChatManager.Instance.NewMessage -= NewMessageDelegate;
                }
            }
        }

        void OnSendButtonClick()
        {
            // Empty input is ignored; any other text, including only spaces, is sent and the field
            // is then cleared.
            if (MessegeText.text.Length > 0)
            {
                ChatManager.Instance.SendMessage(MessegeText.text);
                MessegeText.text = "";
            }
        }

        void OnDestroy()
        {
            if (ChatManager.Instance.NewMessage != null)
            {
                ChatManager.Instance.NewMessage -= NewMessageDelegate;
            }

        }
    }
}
