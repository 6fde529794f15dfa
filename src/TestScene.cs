/*
 * Loads the game configuration and then logs in. Start loads the runtime configuration, adds its
 * static data getters to SceneData, and runs LoadSceneData behind a loading popup before calling
 * StartLogin. StartLogin logs in with the credentials and server stored in PlayerPrefs and then
 * requests the player status, or opens the login popup when a stored value is missing or the login
 * fails. NextEffect and Repeat spawn battle effects at DamagePoint, and StartPopup shows a fixed
 * pair of level-up rewards.
 */
using CCGKit;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class TestScene : BaseScene
{
    public GameObject Popup;
    public Transform Empty;

    public List<ResourceStringData> LevelupRewards;

    public string mail;
    public string passHash;


    public List<GameObject> BattleEffects;

    /// <summary>
    /// Index of the next effect NextEffect spawns, which grows by one per call and is never reset
    /// here.
    /// </summary>
    private int effectIndex = 0;
    [Space]
    public Transform DamagePoint;

    // Start is called before the first frame update
    void Start()
    {
        Player.Instance.config.LoadGameConfigurationAtRuntime();

        SceneData.AddRange(Player.Instance.config.staticDataGetters);

        OpenPopup<PopupLoading>("popuploading", (popup) =>
        {
            popup.text.text = "loading game configuration...";
            StartCoroutine(LoadSceneData((responce) => { 
                popup.Close();
                StartLogin();
            }));
        }, true);
    }

    public void NextEffect()
    {
        // Spawns the effects in list order under DamagePoint. For example, the third call spawns
        // BattleEffects[2] and leaves effectIndex at 3.
        Instantiate(BattleEffects[effectIndex++],DamagePoint);
        
    }
    public void Repeat()
    {
        // Replays the last effect shown by NextEffect (the first one before any was shown).
        Instantiate(BattleEffects[effectIndex > 0 ? effectIndex - 1 : 0],DamagePoint);

    }

    public void StartLogin()
    {
        // All five saved values must be present, and an empty string or a PlayerID of 0 counts as
        // missing, which sends the player to the login popup.
        if (PlayerPrefs.GetString("email") != ""
            && PlayerPrefs.GetString("passHash") != ""
            && PlayerPrefs.GetString("serverAdress") != ""
            && PlayerPrefs.GetString("defaultServer") != ""
            && PlayerPrefs.GetInt("PlayerID") != 0)
        {
            LoginDataFromLocalSave localLoginData = new LoginDataFromLocalSave(PlayerPrefs.GetString("email"),
                            PlayerPrefs.GetString("passHash"),
                            LoginType.FULL);

            // The server is the saved base address followed directly by the saved default server
            // name.
            IOManager.Instance.SetServer(PlayerPrefs.GetString("serverAdress") + PlayerPrefs.GetString("defaultServer"));

            OpenPopup<PopupLoading>("PopupLoading", (popup) =>
            {
                popup.text.text = "Logining in...";
                StartCoroutine(IOManager.Instance.SendRequest<LoginResponse>("/api/Login", localLoginData, (responce) =>
                {
                    if (bool.Parse(responce.Success))
                    {
                        popup.Close();
                        SimpleData playerStatusData = new SimpleData();
                        StartCoroutine(IOManager.Instance.SendRequest<PlayerStatusResponse>("ShowPlayerData.do", playerStatusData, (statusResponse) =>
                        {

                        }));
                    }
                    else
                    {
                        // Both fallback paths open the same login popup and hand it this scene.
                        OpenPopup<PopupLogin>("PopupS/PopupLogin", (popupLogin) =>
                        {
                            popupLogin.scene = this;
                        }, true); 
                    }
                }));
            }, true);
        }
        else
        {
            OpenPopup<PopupLogin>("PopupS/PopupLogin", (popupLogin) =>
            {
                popupLogin.scene = this;
            }, true);
        }
        
    }

    public void StartPopup()
    {
        // The list is rebuilt on each call, so the popup shows just these two rewards, with counts
        // 15 and 25.
        LevelupRewards = new List<ResourceStringData>();
        LevelupRewards.Add(new ResourceStringData() { Type = "Fatigue bottle", Name = "Fatigue bottle", Count = "15" });
        LevelupRewards.Add(new ResourceStringData() { Type = "Endurance bottle", Name = "Endurance bottle", Count = "25" });

        OpenPopup<PopupWithSkills>("PopupWithSkills", (popup) =>
        {
            popup.ShowRewards(LevelupRewards);
            popup.CloseButton.onClick.AddListener(() => {
                popup.Close();
            });
        }, true);
        
    }
}
