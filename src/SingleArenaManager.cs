/*
 * Drives the view of one arena. PopulateWithInfo fills the name, remaining time, nearest reward,
 * enemy slots, bonus timers, stat bars and item counter from a RuntimeArena. It also wires the
 * buttons that start fights, open the reward list, refresh the leaderboard and return home. The
 * view listens to the arena's player state and rebuilds itself through OnStateChanged on each
 * change, and the chat is shown only while this object is enabled. The other public methods are
 * button handlers that open confirmation or item popups and send server requests.
 */
using CCGKit;
using DG.Tweening;
using Priririo_Main;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SingleArenaManager : MonoBehaviour
{
    [HideInInspector] public ArenaScene scene;
    [HideInInspector] public RuntimeArena Arena;

    public GameObject EnemyPrefab;
    public GameObject RewardPrefb;

    public List<Transform> EnemyHolders;

    public TextMeshProUGUI ArenaName;

    public TimerUI ArenaRemainingTime;
    public Button RefreshButton;

    public Button AllRewardsButton;
    public TextMeshProUGUI NearestCount;
    public Transform NearestRewardContent;

    public Sequence sequence;

    public IndicatingBar PlaceCounter;
    public IndicatingBar PowerCounter;
    public IndicatingBar WinsCounter;
    public IndicatingBar LoosesCounter;
    public IndicatingBar ItemCounter;

    public TimerUI BlessedTimerUI;
    public TimerUI ArenaBonusTimerUi;
    public TextMeshProUGUI ArenaBonusText;


    private void OnEnable()
    {
        CCGKit.ChatManager.Instance.ShowChat(true);
    }

    private void OnDisable()
    {
        CCGKit.ChatManager.Instance.ShowChat(false);
    }

    private void OnDestroy()
    {
        // The arena outlives this view, so the view stops listening when it goes.
        Arena?.PlayerState.StateChanged.RemoveListener(OnStateChanged);
    }
    /// <summary>
    /// This can run many times on the same arena, so each list it fills is cleared first and each
    /// button it wires has its listeners removed first. The scene field is not set here and must be
    /// assigned before the call, since its popups and home button are used.
    /// </summary>
    public void PopulateWithInfo(RuntimeArena arena)
    {
        Arena = arena;

        ArenaName.text = Arena.ArenaName;
        ArenaRemainingTime.PopulateWithInfo(arena.RemainingTime, false);

        // OnStateChanged removes this listener before repopulating, which adds it again, so each state
        // change triggers one rebuild and listeners do not pile up.
        Arena.PlayerState.StateChanged.AddListener(OnStateChanged);

        NearestCount.text = Arena.PlayerState.NearestReward.Count.ToString();

        foreach (Transform go in NearestRewardContent)
        {
            Destroy(go.gameObject);
        }

        foreach (var reward in Arena.PlayerState.NearestReward.Rewards)
        {
            Instantiate(RewardPrefb, NearestRewardContent, false).GetComponent<RewardIconUI>().PopulateWithInfo(new CCGKit.RuntimeResource(reward));
        }


        AllRewardsButton.onClick.RemoveAllListeners();
        AllRewardsButton.onClick.AddListener(() =>
        {
            scene.OpenPopup<PopupArenaRewards>("PopupArenaRewards", popup =>
            {
                popup.PopulateWithInfo(Arena.Rewards.PowerRewards, Arena);
                popup.Tabs.SetActiveWithSameContent(popup.Tabs.currentTab.gameObject);
            }, true);
        });

        // Each holder gets one enemy per populate, so removing the first ArenaEnemyUI found under
        // it empties the slot before the rebuild.
        foreach (Transform go in EnemyHolders)
        {
            ArenaEnemyUI currentEnemyPrefab = go.gameObject.GetComponentInChildren<ArenaEnemyUI>();
            if (currentEnemyPrefab != null)
            {
                Destroy(currentEnemyPrefab.gameObject);
            }
        }

        // Enemy i goes into holder i, so EnemyHolders needs at least as many entries as there are
        // enemies.
        for (int i = 0; i < arena.PlayerState.Enemies.Count; i++)
        {
            GameObject currentEnemyGameObject = Instantiate(EnemyPrefab);
            currentEnemyGameObject.transform.SetParent(EnemyHolders[i], false);
            currentEnemyGameObject.transform.localScale = Vector3.one;

            ArenaEnemyUI enemyUI = currentEnemyGameObject.GetComponent<ArenaEnemyUI>();
            Enemy currentEnemy = Arena.PlayerState.Enemies[i];

            enemyUI.PopulateWithInfo(currentEnemy, Arena);

            enemyUI.FightButton.onClick.RemoveAllListeners();
            // The handler reads currentEnemy, which is declared inside the loop, so each button
            // fights its own enemy; reading i instead would give every button the value i has
            // after the loop.
            enemyUI.FightButton.onClick.AddListener(() =>
            {
                ArenaBattleRequest data = new ArenaBattleRequest();
                data.armyIndex = Player.Instance.defaultArmy.armyId;
                data.enemyType = currentEnemy.Type;
                data.enemyID = currentEnemy.Id;
                data.arenaID = arena.ArenaID;
                data.arenaEnemyRank = currentEnemy.Rank;

                GameController.Instance.BattleStarter.PrepareBattle(data, null);
            });

        }

        // Timers are looked up by ID, and when one is missing its timer view is left as it was.
        var blessedTimer = Player.Instance.Timers.Find(x => x.ID == "BLESSED_TIME");

        if (blessedTimer != null)
        {
            BlessedTimerUI.PopulateWithInfo(blessedTimer, true);
        }

        var arenaBonustimer = Player.Instance.Timers.Find(x => x.ID == "ARENA_SERIES_BONUS_EXPIRED");

        if (arenaBonustimer != null)
        {
            ArenaBonusTimerUi.PopulateWithInfo(arenaBonustimer, true);
        }

        // The timer text is hidden at once so that the loop below starts with ArenaBonusText
        // visible and the timer hidden.
        ArenaBonusTimerUi.TextField.DOFade(0, 0);

        PowerCounter.PopulateWithCustomStatInfo(arena.PlayerState.Power);
        PlaceCounter.PopulateWithCustomStatInfo(arena.PlayerState.Place);
        WinsCounter.PopulateWithCustomStatInfo(arena.PlayerState.Wins);
        LoosesCounter.PopulateWithCustomStatInfo(arena.PlayerState.Losses);

        // An existing Button is reused and its listeners are cleared, so repeated populates stack
        // neither components nor handlers.
        Button placeCounterButton = PlaceCounter.gameObject.GetComponent<Button>() ?? PlaceCounter.gameObject.AddComponent<Button>();
        placeCounterButton.onClick.RemoveAllListeners();
        placeCounterButton.onClick.AddListener(() =>
        {
            ArenaRefreshRequest data = new ArenaRefreshRequest();
            data.arenaID = Arena.ArenaID;
            data.isPast = Arena.isPast;

            this.scene.OpenPopup<PopupLoading>("PopupLoading", loading =>
            {
                // Each returned arena is matched in Player.Instance.AvailableArenas by ID and
                // isPast and updated there, so every returned arena must already be in that list;
                // the leaderboard opens only after the loading popup closes.
                CCGKit.IOManager.Instance.SendNewRequest<ShowArenasResponse>("/api/ShowArenaSingle", data, responce =>
                {
                    foreach (var updatedArena in responce.Arenas)
                    {
                        Player.Instance.AvailableArenas.Find(x => x.ArenaID == updatedArena.ArenaID && x.isPast == updatedArena.IsPast).UpdateArenaData(updatedArena, false);
                    }

                    loading.Close();
                    scene.OpenPopup<PopupLeadBoard>("PopupLeadBoard", board =>
                    {
                        board.PopulateWithInfo(Arena);
                    }, true);
                }); ;
            }, true);

        });

        // The item counter is shown only when the config has a resource type equal to
        // BattleForItem and the player holds a named resource under that type.
        var itemData = Player.Instance.config.resouceTypes.Find(x => x.Type == arena.BattleForItem);
        var itemCurrent = itemData != null ? Player.Instance.namedResources[itemData.Type] : null;

        if (itemData != null && itemCurrent != null)
        {
            ItemCounter.gameObject.SetActive(true);
            ItemCounter.PopulateWithCustomResourceInfo(itemCurrent);
        }
        else
        {
            ItemCounter.gameObject.SetActive(false);
        }

        // The previous sequence is killed so repeated populates never run two loops on the same
        // texts. Going forward, it waits 3 s, fades the bonus text out in 0.3 s, fades the timer
        // text in in 0.3 s and waits 1 s, 4.6 s in all. Yoyo then plays it backward, so one full
        // back-and-forth takes 9.2 s, repeating forever because of the -1.
        sequence.Kill();
        sequence = DOTween.Sequence();
        sequence.PrependInterval(3);
        sequence.Append(ArenaBonusText.DOFade(0, .3f));
        sequence.Append(ArenaBonusTimerUi.TextField.DOFade(1, .3f));
        sequence.AppendInterval(1);
        sequence.SetLoops(-1, LoopType.Yoyo);
        sequence.Play();

        // The scene's home button is rewired to OnHomeClick, replacing whatever listeners it had.
        scene.HomeButton.onClick.RemoveAllListeners();
        scene.HomeButton.onClick.AddListener(OnHomeClick);
    }

    void OnStateChanged()
    {
        Arena.PlayerState.StateChanged.RemoveListener(OnStateChanged);

        PopulateWithInfo(Arena);
    }

    public void OnHomeClick()
    {
        scene.OpenPopup<PopupLoading>("PopupLoading", popup =>
        {
            popup.text.text = "Loading...";

            scene.LoadSceneAsync("City", LoadSceneMode.Single, callback =>
            {
                popup.Close();
            });
        }, true);
    }

    public void OnRefreshClick()
    {
        // This runs in two steps: a confirmation that shows RefreshCost, then, on Use, a loading
        // popup and the RefreshArena request. Both popups close when the reply comes, and the
        // arena is updated only if the reply carries one.
        scene.OpenPopup<PopupUseItem>("PopupUseItem", popup =>
        {
            popup.PopulateWithInfoForCustomBuy("Refresh current arena enemies?", Arena.RefreshCost);

            popup.UseButton.onClick.AddListener(() =>
            {
                scene.OpenPopup<PopupLoading>("PopupLoading", popupLoading =>
                {
                    popupLoading.text.text = "Updating opponents...";

                    ArenaRefreshRequest data = new ArenaRefreshRequest();
                    data.arenaID = Arena.ArenaID;

                    // The request runs as a coroutine on this component, so it stops if this
                    // object is deactivated or destroyed before the reply.
                    StartCoroutine(IOManager.Instance.SendRequest<ArenaRefreshRespone>("/api/RefreshArena", data, callback =>
                    {
                        if (callback.Arena != null)
                        {
                            Arena.UpdateArenaData(callback.Arena, false);
                        }

                        popupLoading.Close();
                        popup.Close();
                    }));
                }, true);
            });
        }, true);
    }

    public void AddBlessButtonOnClick()
    {
        // The resource is read under the key "Bless" before the popup opens; the popup shows the
        // bless timer only when BlessedTimerUI already holds one.
        var bless = Player.Instance.namedResources["Bless"];

        scene.OpenPopup<PopupUseItem>("PopupUseItem", popup =>
        {
            popup.PopulateWithInfo(bless, bless.description, "");
            popup.Title.text = bless.name;
            popup.Message.text = bless.description + " Use it to activate Bonus!";

            if (BlessedTimerUI.Timer != null)
            {
                popup.Timer.PopulateWithInfo(BlessedTimerUI.Timer, false);
                Debug.Log("Timers Player timers count = " + Player.Instance.Timers.Count);
            }
        }, true);
    }

    public void AddSeriaBonusButtonOnClick()
    {
        // This follows the bless handler, but with the series bonus resource and the timer from
        // ArenaBonusTimerUi.
        var seriaBonus = Player.Instance.namedResources["Seria bonus"];

        scene.OpenPopup<PopupUseItem>("PopupUseItem", popup =>
        {
            popup.PopulateWithInfo(seriaBonus, seriaBonus.description, "");
            popup.Title.text = seriaBonus.name;
            popup.Message.text = seriaBonus.description + " Use it to activate Bonus!";

            if (ArenaBonusTimerUi.Timer != null)
            {
                popup.Timer.PopulateWithInfo(ArenaBonusTimerUi.Timer, false);
            }
        }, true);
    }

    public void RestoreBonusButtonOnClick()
    {
        // This works like the other bonus handlers but shows no timer.
        var restoreBonus = Player.Instance.namedResources["Restore seria bonus"];

        scene.OpenPopup<PopupUseItem>("PopupUseItem", popup =>
        {
            popup.PopulateWithInfo(restoreBonus, restoreBonus.description, "");
            popup.Title.text = restoreBonus.name;
            popup.Message.text = restoreBonus.description + " Use it to Restore your Bonus!";
        }, true);
    }
}
