/*
 * Keeps one chat connection to a server over TCP, with each message sent or received as one line
 * of JSON, and drives the mini chat UI from what arrives. StartChat opens the connection through
 * the LoginTOChat coroutine and starts Pinger. Update polls one pending line read every frame,
 * deserializes it into a ChatResponce and passes it to ResponceHandler. ResponceHandler routes
 * each reply by its Action: DO_LOGIN sends the login, LOGIN_ALRIGHT fires loggedInEvent,
 * AVALIABLE_CHANNELS merges channel names, and a null Action is a chat message that is stored and
 * raised through NewMessage. When a write fails, the client is closed, the connection is rebuilt,
 * and one-shot listeners on loggedInEvent finish the work after the next login.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;

namespace CCGKit
{
    public class ChatManager : MonoBehaviour
    {
        static ChatManager instance;
        public static ChatManager Instance
        {
#pragma warning disable CS0618
          // When no instance is registered, this creates a new GameObject carrying the component,
          // and that component's OnEnable registers it.
          get { return instance ?? new GameObject("ChatManager").AddComponent<ChatManager>(); }
        }

        public GameObject MiniChatPrefab;

        [HideInInspector]
        public BaseScene scene;

        [HideInInspector]
        ChatMiniUI currentChatGOInstance;


        /// <summary>
        /// _tc, _sr and _sw all sit on one NetworkStream, so all three are replaced together in
        /// LoginTOChat.
        /// </summary>
        TcpClient _tc;
        StreamReader _sr;
        StreamWriter _sw;
        /// <summary>
        /// Holds the single line read in flight; null means the next poll starts a new
        /// ReadLineAsync.
        /// </summary>
        System.Threading.Tasks.Task<string> _nextLine;
        /// <summary>
        /// Replaced with an empty list on each connect and cleared when a ping write fails, so it
        /// holds only messages from the current connection.
        /// </summary>
        [HideInInspector]
        public List<ChatResponce> chatMesseges = new List<ChatResponce>();

        /// <summary>
        /// Invoked once for each chat message; LoginTOChat removes UpdateMiniChat before adding it
        /// so reconnecting never subscribes it twice.
        /// </summary>
        [HideInInspector]
        public Action<ChatResponce> NewMessage;

        fsSerializer serializer = new fsSerializer();
        /// <summary>
        /// Fired on LOGIN_ALRIGHT; reconnect paths add a listener that runs once and then removes
        /// every listener.
        /// </summary>
        UnityEvent loggedInEvent = new UnityEvent();

        bool isLoggedIn = false;



        /// <summary>
        /// The first enabled component becomes the instance and survives scene loads; later ones do
        /// not replace it.
        /// </summary>
        void OnEnable()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(instance);
            }
        }

        /// <summary>
        /// A second component destroys its own GameObject, which leaves one manager alive.
        /// </summary>
        public void Initialize()
        {
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(instance);
        }


        /// <summary>
        /// Does nothing unless the player is logged in and no client exists yet, so repeated calls
        /// do not open a second socket. Pinger starts whatever the connection result is.
        /// </summary>
        public void StartChat()
        {
            Application.runInBackground = true;
            if (Player.Instance.isLoggedIn && _tc == null)
            {
                OnConnectedToServer((bool b) =>
                {
                    StartCoroutine(Pinger());
                });
            }
        }
#pragma warning restore CS0618
        /// <summary>
        /// Polls every frame; runInBackground set in StartChat keeps this running while the app is
        /// unfocused.
        /// </summary>
        void Update()
        {
            StartChatListner();
        }

        /// <summary>
        /// Connect blocks the main thread until it connects or throws. The server later asks for
        /// credentials with DO_LOGIN, and SendLoginsMessege answers it.
        /// </summary>
        IEnumerator LoginTOChat(Action<bool> answer)
        {
            _tc = new TcpClient();

            _tc.Connect(Player.Instance.config.ChatServerIP, Player.Instance.config.ChatServerPort);
            NetworkStream stream = _tc.GetStream();
            _sw = new StreamWriter(stream);
            _sw.AutoFlush = true;
            _sr = new StreamReader(stream);
            _nextLine = null;
            chatMesseges = new List<ChatResponce>();
            NewMessage -= UpdateMiniChat;
            NewMessage += UpdateMiniChat;
            // Waits one second before reporting _tc.Connected and asking for the channel list.
            yield return new WaitForSeconds(1f);
            answer.Invoke(_tc.Connected);
            SendShowChannelsMessege();

        }

        /// <summary>
        /// At most one read is in flight. _nextLine is cleared only after a completed non-null line
        /// is taken, so a faulted or null result stays in place until LoginTOChat resets it.
        /// </summary>
        void StartChatListner()
        {
            // A line the reader has already buffered is read too, not only one still waiting in the socket.
            if (_sr != null && (_nextLine ??= _sr.ReadLineAsync()).IsCompletedSuccessfully && _nextLine.Result != null)
            {
                string responce = _nextLine.Result;
                _nextLine = null;
                Debug.Log("CHAT ответ сервера: " + responce);

                // A line containing the Java exception text is dropped without parsing.
                if (responce == null || responce.Contains("java.lang.NullPointerException"))
                {
                    return;
                }
                ChatResponce deSerRes = LoadJSONString<ChatResponce>(responce);
                ResponceHandler(deSerRes);
            }
        }

        /// <summary>
        /// The PING line is serialized once and reused. The first write runs at once, about one
        /// second after connecting, and later writes run every 60 seconds. After a failed write,
        /// the listener redraws the mini chat once the new login succeeds.
        /// </summary>
        IEnumerator Pinger()
        {
            ChatData chatData = new ChatData();
            chatData.Action = "PING";
            fsData serialized = SerializeString(chatData);
            string _message = fsJsonPrinter.CompressedJson(serialized);
            System.Text.Encoding.ASCII.GetBytes(_message);
            while (true)
            {
                if (_tc != null)
                {
                    try
                    {
                        _sw.WriteLine(_message);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("EXEPTION MESSEGE ! " + e.Message);
                        Debug.Log("ChatIsDISCONNECTED!");
                        _tc.Close();
                        _tc.Dispose();
                        chatMesseges.Clear();
                        OnConnectedToServer((bool b) =>
                        {
                            if (b)
                            {                                
                                StartChatListner();
                            }
                        });

                        loggedInEvent.AddListener(() =>
                        {
                            MiniChatForceUpdate();
                            loggedInEvent.RemoveAllListeners();
                        });
                    }
                }
                yield return new WaitForSeconds(60f);
            }
        }

        /// <summary>
        /// The answer callback runs only after LoginTOChat has finished its one-second wait.
        /// </summary>
        void OnConnectedToServer(Action<bool> answer)
        {
            StartCoroutine(LoginTOChat(answer));
        }

        /// <summary>
        /// With the FULL login type, the stored email and passHash are sent; otherwise they are
        /// empty strings. deviceID and playerID are sent in both cases.
        /// </summary>
        public void SendLoginsMessege()
        {
            ChatLoginData chatLoginData = new ChatLoginData();


            if (PlayerPrefs.GetString("loginType") == LoginType.FULL.ToString())
            {
                chatLoginData.email = PlayerPrefs.GetString("email") ?? "";
                chatLoginData.passHash = PlayerPrefs.GetString("passHash") ?? "";
                chatLoginData.Action = "LOGIN";
                chatLoginData.deviceID = SystemInfo.deviceUniqueIdentifier;
                chatLoginData.playerID = Player.Instance.playerId.ToString();
            }
            else
            {
                chatLoginData.email = "";
                chatLoginData.passHash = "";
                chatLoginData.Action = "LOGIN";
                chatLoginData.deviceID = SystemInfo.deviceUniqueIdentifier;
                chatLoginData.playerID = Player.Instance.playerId.ToString();
            }

            fsData serializedLoginData = SerializeString(chatLoginData);
            string _loginMessage = fsJsonPrinter.CompressedJson(serializedLoginData);
            Debug.Log("CHAT REQUEST : " + chatLoginData.Action);
            _sw.WriteLine(_loginMessage);
            _sw.Flush();
        }

        /// <summary>
        /// The server answers with AVALIABLE_CHANNELS, which ResponceHandler merges into config.
        /// </summary>
        public void SendShowChannelsMessege()
        {
            ChatData chatData = new ChatData();
            chatData.Action = "SHOW_CHANNELS";
            fsData serializedShowChannelsData = SerializeString(chatData);

            string _showChannelsMessege = fsJsonPrinter.CompressedJson(serializedShowChannelsData);
            System.Text.Encoding.ASCII.GetBytes(_showChannelsMessege);
            _sw.WriteLine(_showChannelsMessege);
        }

        /// <summary>
        /// Always asks for the history of the channel named "EN".
        /// </summary>
        public void SendShowHistoryMessege()
        {
            ChatShowSingleChannnelHistory chatData = new ChatShowSingleChannnelHistory();
            chatData.Action = "SHOW_HISTORY";
            chatData.ChannelName = "EN";
            fsData serializedData = SerializeString(chatData);

            string _showChannelsMessege = fsJsonPrinter.CompressedJson(serializedData);
            System.Text.Encoding.ASCII.GetBytes(_showChannelsMessege);
            Debug.Log("CHAT REQUEST : " + _showChannelsMessege);
            _sw.WriteLine(_showChannelsMessege);
        }
        /// <summary>
        /// Sends to the configured default channel. If the write throws, the connection is rebuilt
        /// and a one-shot listener resends the same text after LOGIN_ALRIGHT.
        /// </summary>
        public void SendMessage(string text)
        {
            try
            {
                ChatMessage chatMessage = new ChatMessage();
                chatMessage.Message = text;
                chatMessage.Channel = Player.Instance.config.DefaultChatChanel;


                fsData serialized = SerializeString(chatMessage);
                string _message = fsJsonPrinter.CompressedJson(serialized);
                _sw.WriteLine(_message);
                _sw.Flush();
            }
            catch (Exception e)
            {
                Debug.Log("EXEPTION MESSEGE ! " + e.Message);
                Debug.Log("ChatIsDISCONNECTED!");
                _tc.Close();
                _tc.Dispose();
                OnConnectedToServer((bool b) =>
                {
                    if (b)
                    {
                        StartChatListner();
                    }
                });

                loggedInEvent.AddListener(() =>
                {
                    SendMessage(text);
                    loggedInEvent.RemoveAllListeners();
                });

            }

        }

        /// <summary>
        /// Actions it does not recognize are ignored. Channel names are added only if absent, so
        /// the server can send the list again without creating duplicates. A stored default channel
        /// is applied only when it is not empty.
        /// </summary>
        private void ResponceHandler(ChatResponce deSerializedResponce)
        {

            if (deSerializedResponce.Action == "DO_LOGIN")
            {
                SendLoginsMessege();
                return;
            }
            else if (deSerializedResponce.Action == "LOGIN_ALRIGHT")
            {
                loggedInEvent.Invoke();
                return;
            }
            else if (deSerializedResponce.Action == "AVALIABLE_CHANNELS")
            {

                foreach (string channel in deSerializedResponce.Channels)
                {
                    if (!Player.Instance.config.ChatChannels.Contains(channel))
                    {
                        Player.Instance.config.ChatChannels.Add(channel);
                    }
                }
                if (PlayerPrefs.GetString("DefaultChatChannel") != "" && PlayerPrefs.GetString("DefaultChatChannel") != null)
                {
                    Player.Instance.config.SetDefaultChatChannel(PlayerPrefs.GetString("DefaultChatChannel"));
                }
                return;
            }
            else if (deSerializedResponce.Action == null)
            {
                chatMesseges.Add(deSerializedResponce);
                NewMessage(deSerializedResponce);
                return;
            }
        }
        /// <summary>
        /// Passing true puts the prefab under the scene's canvas group, resets its scale and
        /// position, wires the open button and fills it from history. Passing false destroys the
        /// current instance.
        /// </summary>
        public void ShowChat(bool enabled)
        {
            if (enabled)
            {
                if (scene == null)
                {
#pragma warning disable CS0618
                    scene = GameObject.FindObjectOfType<BaseScene>();
                }
                GameObject chatGO = Instantiate(MiniChatPrefab);
                CanvasGroup canvas = scene.GetCanvasGroup();
                chatGO.transform.SetParent(canvas.transform);
                chatGO.transform.localScale = new Vector3(1, 1, 1);
                chatGO.transform.localPosition = new Vector3(0, 0, 0);
                chatGO.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                currentChatGOInstance = chatGO.GetComponent<ChatMiniUI>();
                currentChatGOInstance.openButton.onClick.AddListener(OpenPopUpChat);
                MiniChatForceUpdate();

            }
            else
            {
                if (currentChatGOInstance != null)
                {
                    Destroy(currentChatGOInstance.gameObject);
                    currentChatGOInstance = null;
                }
            }
        }


        /// <summary>
        /// The scene is found lazily; the popup's UI is built inside the OpenPopup callback.
        /// </summary>
        void OpenPopUpChat()
        {
            if (scene == null)
            {
#pragma warning disable CS0618
                scene = GameObject.FindObjectOfType<BaseScene>() ;
            }
            scene.OpenPopup<PopupChat>("PopupChat", chatPopUp =>
            {
                chatPopUp.canvas = scene.GetCanvas();
               chatPopUp.MakeWindowUI();
                chatPopUp.PopulateWithInfo();
            }, true);
        }

        /// <summary>
        /// Rebuilds the text from messages on the default channel, oldest first, ending at the last
        /// one whose Message is not "". Example: with 30 matches and maxIndex 29, i runs from 25 to
        /// 0 over indexes 4 to 29, which gives 26 lines. With no match, maxIndex is -1 and nothing
        /// is added.
        /// </summary>
        public void MiniChatForceUpdate()
        {
#pragma warning disable CS0618
            if (currentChatGOInstance == null)
            {
                return;
            }
            currentChatGOInstance.MiniText.text = "";
            string defChannel = Player.Instance.config.DefaultChatChanel;
            List<ChatResponce> availableChatMessagesForDisplay = chatMesseges.FindAll(x => x.Channel == defChannel);
            int maxIndex = availableChatMessagesForDisplay.FindLastIndex(x => x.Message != ""); ;
            for (int i = 25; i >= 0; i--)
            {
                if (availableChatMessagesForDisplay.Count > 0 && maxIndex - i >= 0)
                {
                    // Messages colored "#FFFF66" are written without a color tag. Others are
                    // wrapped in a TextMeshPro hex color tag closed by </color>.
                    if (availableChatMessagesForDisplay[maxIndex - i].color_html == "#FFFF66")
                    {
                       currentChatGOInstance.MiniText.text += EscapeRichText(availableChatMessagesForDisplay[maxIndex - i].FromPlayer) + " : " + EscapeRichText(availableChatMessagesForDisplay[maxIndex - i].Message) + "<br>";
                    }
                    else
                    {
                        currentChatGOInstance.MiniText.text += 
"<" + availableChatMessagesForDisplay[maxIndex - i].color_html + ">" + EscapeRichText(availableChatMessagesForDisplay[maxIndex - i].FromPlayer) + " : " + EscapeRichText(availableChatMessagesForDisplay[maxIndex - i].Message) + "</color><br>";
                    }
                }
            }
        }

        /// <summary>
        /// Appends one line for each new message on the default channel, using the same formatting
        /// as MiniChatForceUpdate, but without its 26-line window.
        /// </summary>
        void UpdateMiniChat(ChatResponce messege)
        {
       
            if (currentChatGOInstance != null && messege.Channel == Player.Instance.config.DefaultChatChanel)
            {
                if (messege.color_html == "#FFFF66")
                {
                    currentChatGOInstance.MiniText.text += EscapeRichText(messege.FromPlayer) + " : " + EscapeRichText(messege.Message) + "<br>";
                }
                else
                {
                    currentChatGOInstance.MiniText.text +=
 "<" + messege.color_html + ">" + EscapeRichText(messege.FromPlayer) + " : " + EscapeRichText(messege.Message) + "</color><br>";
                }
            }
        }

        private static string EscapeRichText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return "<noparse>" + Regex.Replace(text, "noparse", "no\u200Bparse", RegexOptions.IgnoreCase) + "</noparse>";
        }

#region Serialization FULL
        /// <summary>
        /// Uses the shared fsSerializer. AssertSuccessWithoutWarnings throws on a failure or on any
        /// warning.
        /// </summary>
        fsData SerializeString<T>(T _object) where T : class
        {
            fsData data;
            serializer.TrySerialize(typeof(T), _object, out data).AssertSuccessWithoutWarnings();
            return data;
        }

        /// <summary>
        /// Returns null through the as cast if the result is not a T.
        /// </summary>
        T LoadJSONString<T>(string json) where T : class
        {
            fsData data = fsJsonParser.Parse(json);
            object deserialized = null;
            serializer.TryDeserialize(data, typeof(T), ref deserialized).AssertSuccessWithoutWarnings();
            return deserialized as T;
        }
#endregion Serialization FULL
    }
}
