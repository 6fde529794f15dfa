/*
 * Runs the startup flow from the loading screen to the City scene. Start loads the game
 * configuration and scene data, then PrepareForLogin asks FirstStart whether this is a new player.
 * A returning player gets the asset download followed by LoginSender with no callback, so City
 * opens once login succeeds. A new player gets the asset download and the comics, then the name
 * popup, and a login flagged as new that loads City on success. The loginType, playerName,
 * playerWay and data fields carry state between these callbacks, and several failure paths
 * re-enter LoginSender or the name popup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace CCGKit
{
    public class LoadingScene : BaseScene
    {
        /// <summary>
        /// Concrete UnityEvent&lt;bool&gt; type for isLoginDone, which Start creates and which is
        /// raised with true only after a new player's login succeeds from the name popup.
        /// </summary>
        public class LoginEvent : UnityEvent<bool>
        {

        }

        public GameObject progressBar;
        public SpriteRenderer LogoText;
        public TextMeshProUGUI loadProgressText;

        private float barStartPosition;
        private Stat stat;

        protected Action<int, int> onLevelChangedIconDelegate;

        /// <summary>
        /// Set by FirstStart from PlayerPrefs or the PreLogin reply, and switched to FAST by
        /// LoginSender when saved credentials are incomplete or the server cannot find the player.
        /// </summary>
        private LoginType loginType;
        private int playerWay;
        /// <summary>
        /// Kept between calls, so LoginSender sends whatever it built last; a retry after a switch
        /// to FAST replaces it with fresh FAST data.
        /// </summary>
        private LoginData data;
        public LoginEvent isLoginDone;
        /// <summary>
        /// Stays empty until the name popup accepts a name; the CAN_NOT_FIND_PLAYER handler checks
        /// it to decide whether to ask for a name again.
        /// </summary>
        private string playerName = "";
        private void Start()
        {
            // Fades the logo sprite's alpha to 1 over 5 seconds while loading continues.
            LogoText.DOFade(1,5); //fade in
            isLoginDone = new LoginEvent();      
            
            if (progressBar != null)
            {
                barStartPosition = progressBar.transform.localPosition.x;
            }

            // The configuration is loaded before its static data getters are added to SceneData,
            // so the coroutine runs the getters from this configuration; the login chain starts
            // only after the coroutine reports completion.
            Player.Instance.config.LoadGameConfigurationAtRuntime();
            SceneData.AddRange(Player.Instance.config.staticDataGetters);
            StartCoroutine(LoadSceneData(getters =>
            {
                PrepareForLogin(needComics =>
                {
                    if (!needComics)
                    {
                        OpenPopup<PopupLoading>("PopupLoading", popup =>  //Закрытие начального окна загрузчика происходит после вызова startcoroutine, что после завершения всех словий запуска запускает прогрузку графических ассетов
                        {

                            popup.text.text = "Loading Game Configuration...";
                            GameController.Instance.graphics.LoadGameAssets(Player.Instance.config.MainAssetBundlesLink, request =>
                            {
                                // P1 formats the progress fraction as a percentage with one
                                // decimal, e.g. 0.457 shows as about 45.7 percent.
                                loadProgressText.text = string.Format("Downloaded {0:P1}", request.downloadProgress);
                            }, isDone =>
                            {
                                popup.Close();
                                // The default arguments mean newPlayer is false and there is no
                                // callback, so a successful login loads City directly.
                                LoginSender();
                            }, popup.text);
                        }, true);
                    }
                    else
                    {
                        ComicsPlayer();
                    }
                });
            }));
        }


        public void FirstStart(Action<bool> isNewPlayer)
        {
            // A missing or unrecognized saved value makes TryParse fail, which counts as no login
            // type.
            bool hasLoginType = Enum.TryParse(PlayerPrefs.GetString("loginType"), out loginType);
            Debug.Log("Login type " + loginType);
            bool hasCompletedComics = !string.IsNullOrEmpty(PlayerPrefs.GetString("ComicsCompleted"));
            // Both saved markers are present, so the player is treated as returning and no
            // PreLogin request is sent.
            if (hasLoginType && hasCompletedComics)
            {
                isNewPlayer.Invoke(false);
            }
            else
            {
                IOManager.Instance.SendNewRequest<PreLoginResponce>("api/PreLogin", new PreLoginData(), response =>
                {
                    // An existing account switches to FULL and also marks the comics done, so the
                    // next start takes the returning-player branch without a request.
                    if (response.HasAccount)
                    {
                        PlayerPrefs.SetString("loginType", LoginType.FULL.ToString());
                        PlayerPrefs.SetString("ComicsCompleted", "true");
                        PlayerPrefs.Save();
                        loginType = LoginType.FULL;

                    }
                    else
                    {

                        PlayerPrefs.SetString("loginType", LoginType.FAST.ToString());
                        PlayerPrefs.Save();
                        Debug.Log("FAST LOGIN SAVED IN PREFS");
                        loginType = LoginType.FAST;
                    }

                    // Whether the player is new depends on HasCharacter, not HasAccount, so an
                    // account without a character still goes through the comics and naming.
                    isNewPlayer.Invoke(!response.HasCharacter);

                });
            }

            Debug.Log("Login type " + loginType);
        }

        private void ComicsPlayer()
        {
            new LoginData(null, null, LoginType.FULL);

            // Additive loading keeps this scene alive underneath, so the comicsComplete listener
            // below can open the name popup here.
            GameController.Instance.LoadScene<ComicsScene>("Comics", LoadSceneMode.Additive);
            Player.Instance.comicsComplete.AddListener(() =>
            {
            OpenPopupPlayerName();
                // Clearing the listeners after the first completion means the name popup opens
                // only once per comics run.
                Player.Instance.comicsComplete.RemoveAllListeners();
            });
        }

        /// <summary>
        /// Открытие окна с вводом имени игрока.
        /// </summary>
        private void OpenPopupPlayerName()
        {
            OpenPopup<PopupPlayerName>("PopupPlayerName", popupName =>
            {
                // Old handlers are removed first, so reopening the popup, for example after a
                // duplicate-name error, does not stack several login attempts on one click.
                popupName.OkButton.onClick.RemoveAllListeners();
                popupName.OkButton.onClick.AddListener(() =>
                {
                    // Whitespace-only text or fewer than 4 characters is rejected, e.g. "Bob"
                    // fails and "Anna" passes.
                    if (string.IsNullOrWhiteSpace(popupName.PlayerName.text) || popupName.PlayerName.text.Length < 4)
                    {
                        OpenPopup<PopupOneButton>("PopupOneButton", pop =>
                        {
                            pop.Message.text = "The name field can't be empty. It must contain 4 letters or more.";
                        }, true);
                    }
                    else
                    {
                        playerName = popupName.PlayerName.text;
                        playerWay = Player.Instance.playerWay;
                        // Sends a new-player login; on success the comics are marked done, so the
                        // next start does not replay them.
                        LoginSender(true, afterLogin =>
                        {
                            if (afterLogin)
                            {
                                isLoginDone.Invoke(afterLogin);
                                PlayerPrefs.SetString("ComicsCompleted", "true");
                                PlayerPrefs.Save();
                                LoadSceneAsync("City", LoadSceneMode.Single, callback => { });
                            }
                        });
                        // The popup closes before the server answers; a duplicate-name error
                        // reopens it through the error popup's button.
                        popupName.Close();
                    }
                });
            }, true);
        }

        /// <summary>
        /// login sender
        /// </summary>
        /// <param name="newPlayer">if it's new player</param>
        private void LoginSender(bool newPlayer = false, Action<bool> afterLoginInstructions = null)
        {
            switch (loginType)
            {
                case LoginType.FAST:
                    data = new LoginData(null, null, LoginType.FAST);
                    data.newPlayer = newPlayer;
                    data.PlayerName = playerName;
                    data.PlayerWay = playerWay;
                    break;
                case LoginType.FULL:
                    //проверка на наличие данных в префсах
                    if (CheckSaveData())
                    {
                        // Saved email and password hash form the request, and the server is set
                        // from the saved address joined with the default server name.
                        data = new LoginDataFromLocalSave(PlayerPrefs.GetString("email"), PlayerPrefs.GetString("passHash"), LoginType.FULL);
                        IOManager.Instance.SetServer(PlayerPrefs.GetString("serverAdress") + PlayerPrefs.GetString("defaultServer"));
                    }
                    else
                    {
                        // Incomplete saved data downgrades to FAST both in prefs and in memory,
                        // and the retry ends because the FULL branch is no longer taken.
                        PlayerPrefs.SetString("loginType", LoginType.FAST.ToString());
                        PlayerPrefs.Save();
                        loginType = LoginType.FAST;
                        LoginSender(true, afterLoginInstructions);
                        return;
                    }

                    break;
            }

            // Guards against sending when no login data has been built yet.
            if (data != null)
            {
                IOManager.Instance.SendNewRequest<LoginResponse>("api/Login", data, responce =>
                {
                    // Success arrives as text and is parsed as a boolean; the callback, if any,
                    // receives the result before the error handling below.
                    bool success = bool.Parse(responce.Success);
                    afterLoginInstructions?.Invoke(success);
                    // With no callback, City is loaded once the login has succeeded.
                    if (afterLoginInstructions == null && success)
                    {
                        SceneManager.LoadScene("City");
                    }

                    if (!success)
                    {
                        if (responce.error?.error == null) return;
                        // The error popup's button reopens name entry so the player can pick
                        // another name.
                        if (responce.error.error.Contains("EXIST_PLAYER_NAME"))
                        {
                            OpenPopup<PopupOneButton>("PopupOneButton", pop =>
                            {
                                pop.Message.text = "Player with same name already exist. Please choose another name.";
                                pop.button.onClickEvent.AddListener(OpenPopupPlayerName);
                            }, true);
                        }

                        // If the player is not found, the saved login type and email are dropped
                        // and login retries as a new FAST player, after the name entry when no
                        // name has been entered.
                        if (responce.error.error.Contains("CAN_NOT_FIND_PLAYER"))
                        {
                            // Only loginType and email are deleted, which is enough to make
                            // CheckSaveData fail for FULL on later starts.
                            loginType = LoginType.FAST;
                            PlayerPrefs.DeleteKey("loginType");
                            PlayerPrefs.DeleteKey("email");
                            if (string.IsNullOrEmpty(playerName))
                                OpenPopupPlayerName();
                            else
                                LoginSender(true, afterLoginInstructions);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returning players go straight to needComics(false); new players first download the main
        /// asset bundles and only then get needComics(true).
        /// </summary>
        private void PrepareForLogin(Action<bool> needComics)
        {
            FirstStart(isNew =>
            {
                if (isNew)
                {
                    OpenPopup<PopupLoading>("PopupLoading", popup =>  //Закрытие начального окна загрузчика происходит после вызова startcoroutine, что после завершения всех словий запуска запускает прогрузку графических ассетов
                    {
                        GameController.Instance.graphics.LoadGameAssets(Player.Instance.config.MainAssetBundlesLink, request =>
                        {
                            loadProgressText.text = string.Format("Downloaded {0:P1}", request.downloadProgress);
                            // Appends whole megabytes by dividing the byte count by 1048576 (1024
                            // × 1024), e.g. 3,000,000 bytes shows as 2 mb with integer division.
                            loadProgressText.text += " / " + request.downloadedBytes / 1048576 + " mb";
                        }, isDone =>
                            {
                                needComics.Invoke(true);
                                popup.Close();
                            },
                            popup.text);
                    }, true);
                    return;
                }
                needComics.Invoke(false);

            });
        }

        /// <summary>
        /// All four strings must be non-empty and PlayerID must be non-zero; GetInt returns 0 for a
        /// missing key, so an unsaved ID also fails.
        /// </summary>
        private bool CheckSaveData() //перед запросом выполняется проверка наличия всех полей необходимых для Login
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString("email")) &&
                   !string.IsNullOrEmpty(PlayerPrefs.GetString("passHash")) &&
                   !string.IsNullOrEmpty(PlayerPrefs.GetString("serverAdress")) &&
                   !string.IsNullOrEmpty(PlayerPrefs.GetString("defaultServer")) &&
                   PlayerPrefs.GetInt("PlayerID") != 0;
        }

    }// Class
}
