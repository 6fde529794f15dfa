/*
 * Sends form-encoded requests to a game server, turns the JSON replies into typed response
 * objects, and applies them to the client's player state and UI. A request is serialized with
 * FullSerializer and wrapped in a Request form that carries the data and its MD5 hash. It is
 * posted through a coroutine on the single persistent IOManager instance. A successful reply is
 * deserialized and routed by its runtime type to the new or the old response handlers. Those
 * handlers update Player.Instance stats, resources and stash, open popups on the active scene, and
 * can trigger further requests. The class also offers local JSON file writing, gzip decompression
 * and image download helpers.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;
using System.Net.Sockets;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Networking;

namespace CCGKit
{
	/// <summary>
	/// MonoBehaviour that owns the coroutines for every request, so it has to live on an active
	/// GameObject that survives scene loads. The shared fsSerializer and the server base address
	/// are per instance, and static callers reach them through Instance.
	/// </summary>
	public class IOManager : MonoBehaviour
	{

		/// <summary>
		/// Lazy accessor: when no instance is registered it creates a new GameObject and adds the
		/// component. Unity runs OnEnable during AddComponent on an active object, so the new
		/// component registers itself there before it is returned.
		/// </summary>
		public static IOManager Instance
		{
			get
			{
				if (instance != null)
                    return instance;
                else
                    return new GameObject("IOManager").AddComponent<IOManager>();
			}
		}

		static IOManager instance;
		Action<string> callback;

		/// <summary>
		/// Base address that every controller path is appended to. Strings such as "api/GetPlayer"
		/// are concatenated with no separator added between the two parts.
		/// </summary>
		private string server = "http://203.0.113.10:8080/GameServer/" ;
		private fsSerializer serializer = new fsSerializer();

		/// <summary>
		/// Replaces the whole base address, including its trailing path. It is called on session
		/// expiry with a value built from two PlayerPrefs strings.
		/// </summary>
		public void SetServer(string fullAdress)
        {
			server = fullAdress;
        }

		/// <summary>
		/// Form payload for a POST: a "data" field holding the JSON and a "hash" field holding the
		/// MD5 of that JSON followed by the salt string.
		/// </summary>
		public class Request
        {
			public WWWForm form = new WWWForm();
			string salt = "REQUEST_SALT_PLACEHOLDER";

			public Request(string data)
			{
				form.AddField("data", data);
				// The hash covers the exact JSON text placed in "data", so the data must not be
				// changed after construction.
				form.AddField("hash", CalculateMD5Hash(data + salt));
			}

			/// <summary>
			/// Hashes the UTF-8 bytes of the input and returns the 16-byte digest as 32 lowercase
			/// hex characters.
			/// </summary>
			public string CalculateMD5Hash(string s)
			{
				using (var md5 = MD5.Create())
				{
					return ToHex(md5.ComputeHash(Encoding.GetEncoding("UTF-8").GetBytes(s)));
				}
			}

			/// <summary>
			/// Each byte becomes two lowercase hex digits, with zero padding from "x2". For
			/// example, byte 10 becomes "0a" and byte 255 becomes "ff", so the output length is
			/// always twice the input length.
			/// </summary>
			static string ToHex(byte[] data)
			{
				string b = "";
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < data.Length; i++)
				{
					b += data[i].ToString();
					b += ",";
					sb.Append(data[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// The first enabled instance registers itself and is kept across scene loads. Later
		/// instances do not overwrite it here.
		/// </summary>
		void OnEnable()
        {
			if(instance == null)
            {
				instance = this;
				DontDestroyOnLoad(instance);
            }
        }

		/// <summary>
		/// Keeps exactly one registered instance: a second IOManager that calls this destroys its
		/// own GameObject, and otherwise this one becomes the instance.
		/// </summary>
		public void Initialize()
        {
			if (instance != null && instance != this)
			{
				Destroy(this.gameObject);
			}
			else
			{
				instance = this;
				DontDestroyOnLoad(instance);
			}
		}
		

				/// <summary>
				/// Serializes any object to single-line JSON, which is the form sent in the request
				/// "data" field. It asserts that FullSerializer reported success without warnings.
				/// </summary>
				public string SerializeData(object value)
		{
			fsData data;
			serializer.TrySerialize(value, out data).AssertSuccessWithoutWarnings();
			return fsJsonPrinter.CompressedJson(data);
		}

		/// <summary>
		/// Writes the value as indented UTF-8 JSON to persistentDataPath/directory/fileName. The
		/// directory is created first if missing, and an existing file is overwritten because
		/// append is false.
		/// </summary>
		public void SerializedDataToLocalFile(string directory, string fileName, object value)
		{
			string path = Application.persistentDataPath + "/" + directory + "/" + fileName;
			Debug.Log(path);
			fsData data = SerializeString(value);
			if (!Directory.Exists(Application.persistentDataPath + "/" + directory))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/" + directory);
			}
			StreamWriter writer = new StreamWriter(path, false, System.Text.Encoding.UTF8);
			string json = fsJsonPrinter.PrettyJson(data);
			writer.WriteLine(json);
			writer.Close();
		}

		/// <summary>
		/// Serilize class to string
		/// </summary>
		fsData SerializeString<T>(T _object) where T : class
		{
			fsData data;
			serializer.TrySerialize(typeof(T), _object, out data).AssertSuccessWithoutWarnings();
			return data;
		}




		/// <summary>
		/// Parses the text and deserializes it as T. The final "as T" returns null when the result
		/// is not a T.
		/// </summary>
		public T LoadJSONString<T>(string json) where T : class
		{
			fsData data = fsJsonParser.Parse(json);
			object deserialized = null;
			serializer.TryDeserialize(data, typeof(T), ref deserialized).AssertSuccessWithoutWarnings();
			return deserialized as T;
		}



		/// <summary>
		/// Posts the request through the legacy WWW class and processes the reply inside the
		/// WaitResponse callback. That callback runs the same type routing as SendRequest, but
		/// without LoginResponse handling and without a caller callback.
		/// </summary>
		public T SendRequestAsync<T> (string controller, RequestData requestData) where T : class
        {
			T answer = null;
			var request = new Request(SerializeData(requestData));
			WWW www = new WWW(server + controller, request.form);
			Debug.Log("Request Data is: " + request.form.data);

			StartCoroutine(WaitResponse(www, (string data) =>
			{
				Debug.Log("Response Data is: " + data);
				answer = LoadJSONString<T>(data);
				if (answer != null)
				{
					// BaseResponseOld is tested before BaseResponse, so a reply matching the old
					// type goes only to the old handler.
					if (answer as BaseResponseOld != null)
					{
						BaseResponseOld baseResponseOld = answer as BaseResponseOld;
						BaseResponseHandlerOld(baseResponseOld);
					}
					else if (answer as BaseResponse != null)
                    {
						BaseResponse baseResponse = answer as BaseResponse;
						ResponseHandlerBase(baseResponse);
					}
				}
			}));
			return answer;
		}



		/// <summary>
		/// Runs every enumerator in the list concurrently under the group name "Loading Scene",
		/// then invokes the optional callback with true.
		/// </summary>
		public void SendParallelRequests(List<IEnumerator> parallelRequests, Action<bool> callback = null)
        {
			StartCoroutine(SendParallelRequestsAsync(parallelRequests, callback));
        }
		IEnumerator SendParallelRequestsAsync(List<IEnumerator> parallelRequests, Action<bool> callback)
        {
			foreach (IEnumerator request in parallelRequests)
			{
				// All requests share one group name, so group state set up elsewhere under
				// "Loading Scene" is waited on too.
				request.ParallelCoroutinesGroup(this, "Loading Scene");
			}
			while (CoroutineExtension.GroupProcessing("Loading Scene")) yield return null;
			if (!CoroutineExtension.GroupProcessing("Loading Scene"))
			{
				callback?.Invoke(true);
			}
		}

		
		/// <summary>
		/// Downloads an image and wraps the whole texture in a sprite. The pivot is Vector3.zero,
		/// which converts to the bottom-left corner (0,0).
		/// </summary>
		public IEnumerator LoadImages(string url, Action<Sprite> callback)
		{
			WWW www = new WWW(url);
			yield return www;
			callback(Sprite.Create(www.texture, new Rect(0,0, www.texture.width, www.texture.height), Vector3.zero));
		}

		

		/// <summary>
		/// Fire-and-forget entry point: it starts SendRequest on this instance's coroutine runner.
		/// </summary>
		public void SendNewRequest<T>(string controller, RequestData requestData, Action<T> callback) where T : class
		{
			StartCoroutine(SendRequest(controller, requestData, callback));
        }

		/// <summary>
		/// Posts the signed form with a 10-second timeout. On success it deserializes the reply,
		/// runs the type-specific handlers and only then passes the result to the callback. On a
		/// network or HTTP error the callback is not called here; instead a popup is shown, and its
		/// button either reloads the Loading scene or retries the same request.
		/// </summary>
		public IEnumerator SendRequest<T>(string controller, RequestData requestData, Action<T> callback) where T : class
		{
			var request = new Request(SerializeData(requestData));
			UnityWebRequest www = UnityWebRequest.Post(server + controller, request.form);
			www.timeout = 10;
			yield return www.SendWebRequest();


			Debug.Log("Response Data is: " + www.downloadHandler.text);
			if (www.isNetworkError || www.isHttpError)
			{


				var scene = GameController.Instance.scene;
				

				// Retry path: it reissues the identical controller and data as a new request. The
				// original callback is invoked only when that retry succeeds, after the loading
				// popup is closed. A failing retry goes through this same error branch again and
				// shows a new popup.
				void ResendRequest(PopupLoading loading)
				{
						loading.text.text = "Trying to reconnect...";
						SendNewRequest<T>(controller, requestData, (reconnected) =>
						{
							if (loading != null)
							{
								loading.Close();
							}

							Debug.Log("Reconnected Success!!!");
							callback(reconnected);
						});
					
					
				}

				Debug.Log(www.error);
				// Closes every open loading popup first, so the error popup is not left behind a
				// spinner.
				foreach (PopupLoading popup in PopupLoading.FindObjectsOfType<PopupLoading>())
				{
					popup.Close();
				}

				// Server errors (status 500 and above) offer only a return to the Loading scene.
				// Other failures, including connection errors where no status arrives, offer an
				// in-place retry.
				if (www.responseCode >= 500)
				{
					scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
					{
						popup.Message.text = "Something went wrong... Please reconnect and try again later.";
						popup.buttonText.text = "Reconnect";
						popup.button.onClickEvent.RemoveAllListeners();
						popup.button.onClickEvent.AddListener(() =>
						{
							UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
							popup.Close();
						});

					});
                }
				else
				{
					scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
					{
						popup.Message.text = "Cannot connect to server... Please try reconnect.";
						popup.buttonText.text = "Reconnect";
						popup.button.onClickEvent.RemoveAllListeners();
						popup.button.onClickEvent.AddListener(() =>
						{
							scene.OpenPopup<PopupLoading>("PopupLoading", (loading) =>
								{
									ResendRequest(loading);
								});
							popup.Close();

						});
						

					});
				}

			}
			else
			{
				T answer = LoadJSONString<T>(www.downloadHandler.text);
				

				if (answer != null)
				{
					// Order matters: LoginResponse is handed to ResponseHandlerBase, so it must be
					// checked before the general BaseResponse branch or its login fields would
					// never be applied.
					if (answer as BaseResponseOld != null)
					{
						BaseResponseOld baseResponseOld = answer as BaseResponseOld;
						BaseResponseHandlerOld(baseResponseOld);
					}
					else if (answer as LoginResponse != null)
					{
						LoginResponse loginResponse = answer as LoginResponse;
						// Success arrives as a string and is read with bool.Parse, which accepts
						// "true" or "false" in any letter case and throws on anything else.
						if (bool.Parse(loginResponse.Success))
						{
							Player.Instance.SessionId = loginResponse.SessionID;
							Player.Instance.isLoggedIn = true;
							
							Player.Instance.playerName = loginResponse.Player?.Name;
							// The default army comes from the local PlayerPrefs key "defaultArmy",
							// not from the reply. GetInt returns 0 when the key is absent.
							Player.Instance.SetDefaultArmy(PlayerPrefs.GetInt("defaultArmy"));
							Player.Instance.avatarPictire = loginResponse.Player.Avatar.graphicPartName;
							Player.Instance.SetPlayerID(loginResponse.Player.PlayerId);
							// The config fields are copied only when the reply has a Config
							// object; otherwise the previous values stay.
							if(loginResponse.Player.Config != null)
							{
								Player.Instance.config.Localisation = loginResponse.Player.Config?.Localization;
								Player.Instance.config.ChatServerIP = loginResponse.Player.Config?.ChatServerIP;
								Player.Instance.config.ImprovementCardCostModifier = loginResponse.Player.Config.ImprovementCardCostModifier;
								Player.Instance.config.ChatServerPort = loginResponse.Player.Config.ChatServerPort; 
							}

							ResponseHandlerBase(loginResponse);
							// Runs after the config fields and the common handler, so the runtime
							// configuration loads with the values from this login.
							Player.Instance.config.LoadGameConfigurationAtRuntime();

						}
						else
						{
							ResponseHandlerBase(loginResponse);
						}
					}
					else if (answer as BaseResponse != null)
					{
						BaseResponse baseResponse = answer as BaseResponse;
						ResponseHandlerBase(baseResponse);
					}
				}

				callback(answer);
            }

			www.Dispose();
        }

		/// <summary>
		/// Inflates gzip data by reading 4096-byte chunks into a growing MemoryStream until Read
		/// returns 0, then returns the whole output as one array.
		/// </summary>
		public byte[] Decompress(byte[] data)
		{
			using (GZipStream stream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress, true))
			{
				int read = 0;
				byte[] buffer = new byte[4096];
				using (MemoryStream output = new MemoryStream())
				{
					while ((read = stream.Read(buffer, 0, 4096)) > 0)
					{
						output.Write(buffer, 0, read);
					}
					return output.ToArray();
				}
			}
		}

		/// <summary>
		/// Plain GET to the base plus controller, with no form, hash or timeout. On success the
		/// reply is only deserialized and passed to the callback, without the response handlers.
		/// Any failure shows a popup whose button reloads the Loading scene.
		/// </summary>
		public IEnumerator SendGetRequest<T>(string controller, Action<T> callback) where T : class
        {
			T answer = null;
			UnityWebRequest www = UnityWebRequest.Get(server + controller);
			yield return www.SendWebRequest();

			Debug.Log("Response Data is: " + www.downloadHandler.text);

			var scene = GameController.Instance.scene;
			if (www.isNetworkError || www.isHttpError)
			{
				foreach (PopupLoading popup in PopupLoading.FindObjectsOfType<PopupLoading>())
				{
					popup.Close();
				}

				scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
				{
					popup.Message.text = "Cannot connect to server... Please try reconnect.";
					popup.buttonText.text = "Reconnect";
					popup.button.onClickEvent.RemoveAllListeners();
					popup.button.onClickEvent.AddListener(() =>
					{
						UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
						popup.Close();
					});

				});

				Debug.Log(www.error);
			}
			else
			{
				
				

				answer = LoadJSONString<T>(www.downloadHandler.text);
				
				callback(answer);

			}
			www.Dispose();
		}

		/// <summary>
		/// Waits for the legacy WWW request and passes its text to the callback even when an error
		/// was logged, so callers also receive the text of failed requests.
		/// </summary>
		IEnumerator WaitResponse(WWW www, Action<string> callback)
		{
			yield return www; 
			if (www.error != null)
			{
				Debug.Log("Server does not respond : " + www.error);
			}
			else
			{
				Debug.Log("Form upload complete!");
			}
			callback(www.text);
			www.Dispose();
		}

        /// <summary>
        /// Common handler for new-format replies. An unsuccessful reply first shows its error, but
        /// the player state, rewards, battle, card, dialog and action steps below still run for it.
        /// </summary>
        private void ResponseHandlerBase(BaseResponse baseResponse)
        {
			BaseScene activeScene = GameController.Instance.scene;

			if (!bool.Parse(baseResponse.Success))
				ResponseErrorsHandler(baseResponse);

			Player.Instance.PlayerStateUpdater(baseResponse.Player);
			ObtainedRewardsHandler(baseResponse);
			// A Defender takes precedence over a Boss. A boss battle is sent with the fixed enemy
			// type "B", and the player's default army id is always used.
			if(baseResponse.Defender != null || baseResponse.Boss != null)
            {
				BattleRequest battleRequest = new BattleRequest();
				battleRequest.armyIndex = Player.Instance.defaultArmy.armyId;
				if(baseResponse.Defender != null)
                {
					battleRequest.enemyID = baseResponse.Defender.ID;
					battleRequest.enemyType = baseResponse.Defender.Type;
				} 
				else if(baseResponse.Boss != null)
                {
					battleRequest.enemyID = baseResponse.Boss.ID;
					battleRequest.enemyType = "B";
                }
				GameController.Instance.BattleStarter.PrepareBattle(battleRequest);
			}

			if(baseResponse.ObtainedCards != null)
            {
				foreach (ResourceData foundedCard in baseResponse.ObtainedCards)
                {
					// Looks up the card definition by id in the loaded config. Find returns null
					// when no type matches, and that null is what gets passed to RuntimeCard.
					CardType cardType = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == foundedCard.CardTypeID);
					// Each found card gets its own queued popup, which closes when the card view
					// fires its event or when the added Button is clicked.
					activeScene.OpenPopupUsingQue<PopupFindCard>("PopupFindCard", (popup) =>
					{
						popup.card = new RuntimeCard(cardType);
						popup.LoadCardInfo(popup.card);
						popup.CardGO._cardViewEvent.AddListener((RuntimeCard card) =>
						{
							popup.Close();
						});
						popup.button.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
						{
							popup.Close();
						});
					});
				}
            }

			if (baseResponse.DialogMessages != null)
				foreach (DialogMessage message in baseResponse.DialogMessages)
				{
					activeScene.OpenPopupUsingQue<PopupDialog>("PopupDialog", (popup) =>
					{
						popup.PopulateWithInfo(message);
						// The dialog text is indexed by the current localisation key. A text
						// containing "TutorStash" or "TutorDust" makes the single button also
						// start that tutorial with the first reward whose CardTypeID is above 0.
						if (message.Text[Player.Instance.config.Localisation].Contains("TutorStash"))
                        {
							popup.SinglButton.onClick.AddListener(() =>
							{
								popup.Close();
								TutorPlayer.Instance.StartTutorStash(new RuntimeResource(message.Rewards.Find(x => x.CardTypeID > 0)));
							});
                        }
						if (message.Text[Player.Instance.config.Localisation].Contains("TutorDust"))
						{
							popup.SinglButton.onClick.AddListener(() =>
							{
								popup.Close();
								TutorPlayer.Instance.StartTutorDisenchant(new RuntimeResource(message.Rewards.Find(x => x.CardTypeID > 0)));
							});
						}
						// Moves the dialog to the end of its parent's children so it draws above
						// its siblings.
						popup.transform.SetAsLastSibling();

					});

				}

			// Runs last, after all reward, card and dialog popups have been requested.
			ActionHandler(baseResponse);
		}
		/// <summary>
		/// Handler for old-format replies, where the player stats and resources arrive as separate
		/// string fields. The order is errors, rewards, stats, resources, level-up, action, then
		/// messages.
		/// </summary>
		private void BaseResponseHandlerOld(BaseResponseOld baseResponse)
		{
			

			if (!bool.Parse(baseResponse.Success))
				ResponseErrorsHandler(baseResponse);
			ObtainedRewardsHandler(baseResponse);
			PlayerStatUpdateHandler(baseResponse);
			PlayerResourcesUpdateHandler(baseResponse);
			// The level-up action is left to ActionHandlerOld, which shows the old LevelupRewards, so
			// the popup opens once.
			if (baseResponse.LevelUp != null && baseResponse.Action != "showLevelup")
			{
				GameController.Instance.scene.OpenPopupUsingQue<PopupWithSkills>("PopupWithSkills", (popup) =>
				{

					// The null-conditional makes a missing Rewards list skip ShowRewards, because
					// a null Count compared with 0 is false.
					if (baseResponse.LevelUp.Rewards?.Count > 0)
					{
						popup.ShowRewards(baseResponse.LevelUp.Rewards);
					}
					popup.Endurance.ChangingValue = StatCounterWithDelegate.StatProps.maxValue;
					popup.Fatigue.ChangingValue = StatCounterWithDelegate.StatProps.maxValue;
					popup.CloseButton.onClick.AddListener(() =>
					{
						popup.Close();
						// Closing the level-up popup asks the server for a fresh player state.
						SendRequestAsync<EmptyResponse>("api/GetPlayer", new SimpleData());
					});
				});
			}

			if (baseResponse.Action != null)
				ActionHandlerOld(baseResponse);


			
			if (baseResponse.Messages != null)
				foreach (global::Message message in baseResponse.Messages)
				{
					// Messages use OpenPopup rather than the queue, so they open without waiting
					// behind queued popups.
					GameController.Instance.scene.OpenPopup<PopupDialog>("PopupDialog", (popup) =>
					{
						popup.PopulateWithInfo(message);
						popup.transform.SetAsLastSibling();
					});

				}

		}


        /// <summary>
        /// Applies rewards from inside the popup callbacks, so the player's counts change when the
        /// scene runs that callback, not when the reply arrives. Reward counts and card ids are
        /// strings parsed with int.Parse.
        /// </summary>
        public void ObtainedRewardsHandler(BaseResponse baseResponse)
		{
			if (baseResponse.ObtainedRewards != null && baseResponse.ObtainedRewards.Count > 0)
			{
					GameController.Instance.scene.OpenPopup<PopupReward>("PopupReward", (popup) =>
					{

						popup.PopulateWithInfo(baseResponse.ObtainedRewards);

                    foreach (ResourceStringData reward in baseResponse.ObtainedRewards)
                    {
							// A reward with no card id is a named resource keyed by its Type. The
							// count is added to an existing Amount, creates Amount on an existing
							// resource, or creates the resource. For example, Amount 10 plus Count
							// "5" gives 15.
							if (reward.CardTypeID == null)
							{
								if(Player.Instance.namedResources.ContainsKey(reward.Type) && Player.Instance.namedResources[reward.Type].namedStats.ContainsKey("Amount"))
                                {
									Player.Instance.namedResources[reward.Type].namedStats["Amount"].baseValue += int.Parse(reward.Count);
								} 
								else if (Player.Instance.namedResources.ContainsKey(reward.Type) && !Player.Instance.namedResources[reward.Type].namedStats.ContainsKey("Amount"))
								{
									Player.Instance.namedResources[reward.Type].AddStat("Amount", int.Parse(reward.Count), int.MinValue, int.MaxValue);
								}
								else
								{
									Player.Instance.namedResources.Add(reward.Type, new RuntimeResource(reward.Type, 
										int.Parse(reward.Count), int.MinValue, int.MaxValue));
                                }
								Player.Instance.namedResources[reward.Type].namedStats["Amount"].AddModifier(new Modifier(0, 0));
							}
							else
							{ 
								// A card reward adds to the matching stash entry or appends a new
								// stash entry built from the reward.
								RuntimeResource resource = Player.Instance.cardsInStash.Find(x => x.cardType.CardTypeId == int.Parse(reward.CardTypeID));
								if (resource != null)
									resource.namedStats["Amount"].baseValue += int.Parse(reward.Count);
								else
									Player.Instance.cardsInStash.Add(new RuntimeResource(reward));
							}
						}
					});
            }
			// Resource rewards only add to stash entries that already exist. A card type not yet
			// in the stash is shown in the popup but not stored.
			if (baseResponse.ObtainedResources != null && baseResponse.ObtainedResources.Count > 0)
			{
				GameController.Instance.scene.OpenPopup<PopupReward>("PopupReward", (popup) =>
				{

					popup.PopulateWithInfo(baseResponse.ObtainedResources);
					foreach (ResourceData reward in baseResponse.ObtainedResources)
					{
						RuntimeResource resource = Player.Instance.cardsInStash.Find(x => x.cardType.CardTypeId == reward.CardTypeID);
						if (resource != null)
							resource.namedStats["Amount"].baseValue += reward.Amount.baseValue;
					}
				});
			}


		}

		/// <summary>
		/// Always closes the loading popups, but opens an error popup only when Error is non-empty.
		/// Each known error code returns early, so only one popup is shown per reply.
		/// </summary>
		void ResponseErrorsHandler(BaseResponse baseResponse)
		{
			foreach (PopupLoading popup in PopupLoading.FindObjectsOfType<PopupLoading>())
			{
				popup.Close();
			}

			if (!String.IsNullOrEmpty(baseResponse.Error))
			{
				// An expired session resets the server address from the PlayerPrefs keys
				// "serverAdress" and "defaultServer", then reloads the Loading scene.
				if (baseResponse.ErrorCode == "SESSION_EXPIRED")
				{
					GameController.Instance.scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
					{
						popup.Message.text = baseResponse.Error;
						popup.buttonText.text = "Reconnect";
						popup.button.onClickEvent.RemoveAllListeners();
						popup.button.onClickEvent.AddListener(() =>
						{
							Instance.SetServer(PlayerPrefs.GetString("serverAdress") + PlayerPrefs.GetString("defaultServer"));
							GameController.Instance.LoadScene<LoadingScene>("Loading");
							popup.Close();
						});
					});
					return;
				}

				if (baseResponse.ErrorCode == "ARENA_NOT_ACCESS")
				{
					GameController.Instance.scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
					{
						popup.Message.text = baseResponse.Error;
						popup.buttonText.text = "OK";
						popup.button.onClickEvent.RemoveAllListeners();
						popup.button.onClickEvent.AddListener(() =>
						{
							GameController.Instance.LoadScene<CityScene>("City");
							popup.Close();
						});
					});
					return;
				}

				GameController.Instance.scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
				{
					popup.Message.text = baseResponse.Error;
					popup.buttonText.text = "OK";
					popup.button.onClickEvent.RemoveAllListeners();
					popup.button.onClickEvent.AddListener(() =>
					{
						popup.Close();
					});
				});
			}

		}

        /// <summary>
        /// New-format actions match the exact strings "ShowEnduranceBottleDrink" and
        /// "ShowFatgueBottleDrink". These differ from the old handler's lowercase-first names. A
        /// level-up popup is queued whenever LevelUp is present, whatever the action.
        /// </summary>
        private void ActionHandler(BaseResponse baseResponse)
        {
			var activeScene = GameController.Instance.scene;
			if (baseResponse.Action == "ShowEnduranceBottleDrink")
			{
				activeScene.OpenPopup<PopupUseItem>("PopUpUseItem", (popup) =>
				{
					RuntimeResource bottle = new RuntimeResource("Endurance bottle", 1, 0, int.MaxValue);
					popup.PopulateWithInfo(bottle, "Not enough Endurance", "Drink");

					UseItemRequest useItemRequest = new UseItemRequest();
					useItemRequest.itemType = bottle.type;
				});
			}
			else if (baseResponse.Action == "ShowFatgueBottleDrink")
			{
				activeScene.OpenPopup<PopupUseItem>("PopUpUseItem", (popup) =>
				{
					RuntimeResource bottle = new RuntimeResource("Fatigue bottle", 1, 0, int.MaxValue);
					popup.PopulateWithInfo(bottle, "You have not enough Mana. Please use Bottle of Mana", "Drink");

					UseItemRequest useItemRequest = new UseItemRequest();
					useItemRequest.itemType = bottle.type;
				});
			}
			if (baseResponse.LevelUp != null)
			{
				activeScene.OpenPopupUsingQue<PopupWithSkills>("PopupWithSkills", (popup) =>
				{
					if (baseResponse.LevelUp.Rewards.Count > 0)
					{
						popup.ShowRewards(baseResponse.LevelUp.Rewards);
					}
					popup.Endurance.ChangingValue = StatCounterWithDelegate.StatProps.maxValue;
					popup.Fatigue.ChangingValue = StatCounterWithDelegate.StatProps.maxValue;
					popup.CloseButton.onClick.AddListener(() =>
					{
						popup.Close();
						SendRequestAsync<EmptyResponse>("api/GetPlayer", new SimpleData());
					});
				});
			}
		}
		/// <summary>
		/// Old-format actions are compared with independent ifs, but one Action string can equal at
		/// most one of the three values.
		/// </summary>
		public void ActionHandlerOld(BaseResponseOld baseResponse)
        {
			BaseScene activeScene = GameController.Instance.scene; 
			if (baseResponse.Action == "showEnduranceBottleDrink")
			{
				activeScene.OpenPopup<PopupUseItem>("PopUpUseItem", (popup) =>
				{
					RuntimeResource bottle = new RuntimeResource("Endurance bottle", 1, 0, int.MaxValue);
					popup.PopulateWithInfo(bottle, "You have not enough Endurance", "Drink");

					UseItemRequest useItemRequest = new UseItemRequest();
					useItemRequest.itemType = bottle.type;
				});
			}
			if(baseResponse.Action == "showFatgueBottleDrink")
            {
				activeScene.OpenPopup<PopupUseItem>("PopUpUseItem", (popup) =>
				{
					RuntimeResource bottle = new RuntimeResource("Fatigue bottle", 1, 0, int.MaxValue);
					popup.PopulateWithInfo(bottle, "You have not enough Mana. Please use Bottle of Mana", "Drink");

					UseItemRequest useItemRequest = new UseItemRequest();
					useItemRequest.itemType = bottle.type;
				});
			}
			// This is the only place the old LevelupRewards list is shown. The old handler skips
			// its own level-up popup for this action, so only one popup opens.
			if (baseResponse.Action == "showLevelup")
			{
				activeScene.OpenPopupUsingQue<PopupWithSkills>("PopupWithSkills", (popup) =>
				{
					if (baseResponse.LevelupRewards.Count > 0)
					{
						popup.ShowRewards(baseResponse.LevelupRewards);
					}
					popup.Endurance.ChangingValue = StatCounterWithDelegate.StatProps.maxValue;
					popup.Fatigue.ChangingValue = StatCounterWithDelegate.StatProps.maxValue;
					popup.CloseButton.onClick.AddListener(() =>
					{
						popup.Close();
						SendRequestAsync<EmptyResponse>("api/GetPlayer", new SimpleData());
					});
				});
			}
		}

		/// <summary>
		/// Each stat value is a string. An existing stat gets a new base value; a missing one is
		/// created with minimum 0 and a maximum taken from the matching max field. For example,
		/// PlayerEndurance "30" with no max creates ENDURANCE as 30 within 0..30.
		/// </summary>
		private void PlayerStatUpdateHandler(BaseResponseOld baseResponse) 
		{
			if (baseResponse.PlayerEndurance != null)
			{
				if (Player.Instance.namedStats.ContainsKey("ENDURANCE"))
				{
					Player.Instance.namedStats["ENDURANCE"].baseValue = int.Parse(baseResponse.PlayerEndurance);
				}
				else if (baseResponse.PlayerMaxEndurance != null)
				{
					Player.Instance.AddStat("ENDURANCE", int.Parse(baseResponse.PlayerEndurance), 0, int.Parse(baseResponse.PlayerMaxEndurance));
				}
				else
				{
					Player.Instance.AddStat("ENDURANCE", int.Parse(baseResponse.PlayerEndurance), 0, int.Parse(baseResponse.PlayerEndurance));
				}
				Player.Instance.namedStats["ENDURANCE"].AddModifier(new Modifier(0, 0));

			}

			if (baseResponse.PlayerFatigue != null)
			{
				if (Player.Instance.namedStats.ContainsKey("FATIGUE"))
				{
					Player.Instance.namedStats["FATIGUE"].baseValue = int.Parse(baseResponse.PlayerFatigue);
				}
				else if (baseResponse.PlayerMaxFatigue != null)
				{
					Player.Instance.AddStat("FATIGUE", int.Parse(baseResponse.PlayerFatigue), 0, int.Parse(baseResponse.PlayerMaxFatigue));
				}
				else
				{
					Player.Instance.AddStat("FATIGUE", int.Parse(baseResponse.PlayerFatigue), 0, int.Parse(baseResponse.PlayerFatigue));
				}
				Player.Instance.namedStats["FATIGUE"].AddModifier(new Modifier(0, 0));

			}

			if (baseResponse.PlayerExperience != null)
			{
				if (Player.Instance.namedStats.ContainsKey("EXPERIENCE"))
				{
					Player.Instance.namedStats["EXPERIENCE"].baseValue = int.Parse(baseResponse.PlayerExperience);
					// Only EXPERIENCE has its modifiers cleared before the zero modifier is added;
					// the other stats keep their earlier modifiers.
					Player.Instance.namedStats["EXPERIENCE"].modifiers.Clear();
					Player.Instance.namedStats["EXPERIENCE"].AddModifier(new Modifier(0, 0));
				}
				else if (baseResponse.PlayerExpToLevel != null)
				{
					Player.Instance.AddStat("EXPERIENCE", int.Parse(baseResponse.PlayerExperience), 0, int.Parse(baseResponse.PlayerExpToLevel));
				}
				else
				{
					Player.Instance.AddStat("EXPERIENCE", int.Parse(baseResponse.PlayerExperience), 0, int.Parse(baseResponse.PlayerExperience));
				}
				Player.Instance.namedStats["EXPERIENCE"].AddModifier(new Modifier(0, 0));
			}

			// The max fields are applied after the values, so they also update stats that were
			// created just above.
			if (baseResponse.PlayerMaxFatigue != null && Player.Instance.namedStats.ContainsKey("FATIGUE"))
			{
				Player.Instance.namedStats["FATIGUE"].maxValue = int.Parse(baseResponse.PlayerMaxFatigue);
			}

			if (baseResponse.PlayerMaxEndurance != null && Player.Instance.namedStats.ContainsKey("ENDURANCE"))
			{
				Player.Instance.namedStats["ENDURANCE"].maxValue = int.Parse(baseResponse.PlayerMaxEndurance);
			}
			if (baseResponse.PlayerExpToLevel != null && Player.Instance.namedStats.ContainsKey("EXPERIENCE"))
			{
				Player.Instance.namedStats["EXPERIENCE"].maxValue = int.Parse(baseResponse.PlayerExpToLevel);
			}

			if (baseResponse.PlayerLevel != null)
			{
				if (Player.Instance.namedStats.ContainsKey("LEVEL"))
				{
					Player.Instance.namedStats["LEVEL"].baseValue = int.Parse(baseResponse.PlayerLevel);
				}
				else
				{
					// LEVEL and UPGRADE_POINTS have no max field and are capped at int.MaxValue.
					Player.Instance.AddStat("LEVEL", int.Parse(baseResponse.PlayerLevel), 0, int.MaxValue);
				}
				Player.Instance.namedStats["LEVEL"].AddModifier(new Modifier(0, 0));
			}

			if (baseResponse.AvaliableUpgradePoints != null)
			{
				if (Player.Instance.namedStats.ContainsKey("UPGRADE_POINTS"))
				{
					Player.Instance.namedStats["UPGRADE_POINTS"].baseValue = int.Parse(baseResponse.AvaliableUpgradePoints);
				}
				else
				{
					Player.Instance.AddStat("UPGRADE_POINTS", int.Parse(baseResponse.AvaliableUpgradePoints), 0, int.MaxValue);
				}
				Player.Instance.namedStats["UPGRADE_POINTS"].AddModifier(new Modifier(0, 0));
			}

		}

		/// <summary>
		/// Sets (does not add to) each resource Amount from the old reply. Each one follows the
		/// same three cases as the rewards: update Amount, add Amount to an existing resource, or
		/// create the resource.
		/// </summary>
		static void PlayerResourcesUpdateHandler(BaseResponseOld baseResponse) 
		{
			if (baseResponse.PlayerGold != null)
			{
				if (Player.Instance.namedResources.ContainsKey("Money") && Player.Instance.namedResources["Money"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Money"].namedStats["Amount"].baseValue = int.Parse(baseResponse.PlayerGold);
				}
				else if (Player.Instance.namedResources.ContainsKey("Money") && !Player.Instance.namedResources["Money"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Money"].AddStat("Amount", int.Parse(baseResponse.PlayerGold), int.MinValue, int.MaxValue);
				}
				else
				{
					Player.Instance.namedResources.Add("Money", new RuntimeResource("Money", int.Parse(baseResponse.PlayerGold), int.MinValue, int.MaxValue));
				}
				Player.Instance.namedResources["Money"].namedStats["Amount"].AddModifier(new Modifier(0, 0));
			}

			if (baseResponse.PlayerTickets != null)
			{
				if (Player.Instance.namedResources.ContainsKey("Tickets") && Player.Instance.namedResources["Tickets"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Tickets"].namedStats["Amount"].baseValue = int.Parse(baseResponse.PlayerTickets);

				}
				else if (Player.Instance.namedResources.ContainsKey("Tickets") && !Player.Instance.namedResources["Tickets"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Tickets"].AddStat("Amount", int.Parse(baseResponse.PlayerTickets), int.MinValue, int.MaxValue);
				}
				else
				{
					// A newly created Tickets resource has a floor of 0, while the other new
					// resources allow int.MinValue.
					Player.Instance.namedResources.Add("Tickets", new RuntimeResource("Ticket", int.Parse(baseResponse.PlayerTickets), 0, int.MaxValue));
				}
				Player.Instance.namedResources["Tickets"].namedStats["Amount"].AddModifier(new Modifier(0, 0));
			}

			if (baseResponse.PlayerPremiumMoney != null)
			{
				if (Player.Instance.namedResources.ContainsKey("Premium money") && Player.Instance.namedResources["Premium money"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Premium money"].namedStats["Amount"].baseValue = int.Parse(baseResponse.PlayerPremiumMoney);

				}
				else if (Player.Instance.namedResources.ContainsKey("Premium money") && !Player.Instance.namedResources["Premium money"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Premium money"].AddStat("Amount", int.Parse(baseResponse.PlayerPremiumMoney), int.MinValue, int.MaxValue);
				}
				else
				{
					Player.Instance.namedResources.Add("Premium money", new RuntimeResource("Premium money", int.Parse(baseResponse.PlayerPremiumMoney), int.MinValue, int.MaxValue));
				}
				Player.Instance.namedResources["Premium money"].namedStats["Amount"].AddModifier(new Modifier(0, 0));
			}

			if (baseResponse.PlayerBaseRecruitmentSign != null)
			{
				if (Player.Instance.namedResources.ContainsKey("Base recruitment sign") && Player.Instance.namedResources["Base recruitment sign"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Base recruitment sign"].namedStats["Amount"].baseValue = int.Parse(baseResponse.PlayerBaseRecruitmentSign);
				}
				else if (Player.Instance.namedResources.ContainsKey("Base recruitment sign") && !Player.Instance.namedResources["Base recruitment sign"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Base recruitment sign"].AddStat("Amount", int.Parse(baseResponse.PlayerBaseRecruitmentSign), int.MinValue, int.MaxValue);
				}
				else
				{
					Player.Instance.namedResources.Add("Base recruitment sign", new RuntimeResource("Base recruitment sign", int.Parse(baseResponse.PlayerBaseRecruitmentSign), int.MinValue, int.MaxValue));
				}
				Player.Instance.namedResources["Base recruitment sign"].namedStats["Amount"].AddModifier(new Modifier(0, 0));
			}

			if (baseResponse.PlayerSpecialRecruitmentSign != null)
			{
				if (Player.Instance.namedResources.ContainsKey("Spec recruitment sign") && Player.Instance.namedResources["Spec recruitment sign"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Spec recruitment sign"].namedStats["Amount"].baseValue = int.Parse(baseResponse.PlayerSpecialRecruitmentSign);
				}
				else if (Player.Instance.namedResources.ContainsKey("Spec recruitment sign") && !Player.Instance.namedResources["Spec recruitment sign"].namedStats.ContainsKey("Amount"))
				{
					Player.Instance.namedResources["Spec recruitment sign"].AddStat("Amount", int.Parse(baseResponse.PlayerSpecialRecruitmentSign), int.MinValue, int.MaxValue);
				}
				else
				{
					Player.Instance.namedResources.Add("Spec recruitment sign", new RuntimeResource("Spec recruitment sign", int.Parse(baseResponse.PlayerSpecialRecruitmentSign), int.MinValue, int.MaxValue));
				}
				Player.Instance.namedResources["Spec recruitment sign"].namedStats["Amount"].AddModifier(new Modifier(0, 0));
			}

		}


		/// <summary>
		/// Requests the player state and, only when the request succeeds, passes the parsed Success
		/// flag to the optional callback. The reply's handlers update the player state before this
		/// callback runs.
		/// </summary>
		public void UpdatePlayerState(Action<bool> instructions = null)
		{
			SendNewRequest<EmptyResponse>("api/GetPlayer", new SimpleData(), (response) =>
			 {
				 if (instructions != null)
				 {
					 instructions(bool.Parse(response.Success));

				 }
			 });
		}
	}
}
