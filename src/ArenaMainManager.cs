/*
 * Lists the player's arenas as panels under Content, filtered by their isPast flag, and handles
 * selecting one arena. PopulateTabs is the entry point: it wires the first tab to current arenas
 * and the second to past ones, shows the current ones and binds the home button. Selecting a panel
 * marks it as the only selected one, rebuilds the best-reward card preview and rebinds the
 * Rewards, Info and Enter buttons to that arena. Entering swaps this view for the single arena
 * view, and Home loads the City scene behind a loading popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using CCGKit;
using TMPro;
using UnityEngine.UI;
using CCGKit.GUI;

public class ArenaMainManager : MonoBehaviour
{
    public Transform Content;

    public GameObject ArenaPanelPrefab;
    public GameObject CardPrefab;

    public Transform BestRewardPosition;

    public Button RewardsButton;
    public Button InfoButton;
    public Button EnterButton;

    public SingleArenaManager SingleArena;

    public TabController TabController;

    public ArenaScene scene;

    private List<ArenaPanelUI> ArenasButtons=new List<ArenaPanelUI>();


    public void PopulateWithInfo(bool isPast)
    {
        // Old panels are destroyed before the list is replaced, so switching tabs does not stack
        // panels.
        foreach (ArenaPanelUI panel in ArenasButtons)
        {
            Destroy(panel.gameObject);
        }

        ArenasButtons = new List<ArenaPanelUI>();

        List<RuntimeArena> arenas = Player.Instance.AvailableArenas.FindAll(x => x.isPast == isPast);

        foreach (RuntimeArena arena in arenas)
        {

            GameObject go = Instantiate(ArenaPanelPrefab, Content, false);

            ArenaPanelUI panel = go.GetComponent<ArenaPanelUI>();

            panel.PopulateWithInfo(arena);

            ArenasButtons.Add(panel);

            // Each foreach iteration has its own panel variable, so each button selects the panel
            // it was created with.
            panel.Button.onClick.AddListener(() =>
            {
                SetActiveArena(panel);

            }
            );

        }

        // The first panel is selected automatically; with no arenas for this tab, the reward
        // preview and button listeners keep the previously selected arena.
        if (ArenasButtons.Count > 0)
            SetActiveArena(ArenasButtons[0]);

    }

    public void PopulateTabs()
    {

        // Listeners are added without removing old ones, so calling PopulateTabs twice makes each
        // tab click rebuild the list twice.
        TabController.TabsList[0].GetComponent<Button>().onClick.AddListener(() => {

            PopulateWithInfo(false);

        });

        TabController.TabsList[1].GetComponent<Button>().onClick.AddListener(() =>
        {

            PopulateWithInfo(true);

        });

        PopulateWithInfo(false);

        scene.HomeButton.onClick.RemoveAllListeners();
        scene.HomeButton.onClick.AddListener(OnHomeClick);
    }


    public void SetActiveArena(ArenaPanelUI arena)
    {
        // Every selected panel is cleared first, so afterwards the given panel is the only
        // selected one.
        List<ArenaPanelUI> currentArenas = ArenasButtons.FindAll(x => x.IsSelected == true);

        foreach (ArenaPanelUI panel in currentArenas)
        {
            panel.IsSelected = false;
        }

        arena.IsSelected = true;


        foreach (CardView cardView in BestRewardPosition.GetComponentsInChildren<CardView>())
        {
            Destroy(cardView.gameObject);
        }

        GameObject go = Instantiate(CardPrefab);
        go.transform.SetParent(BestRewardPosition);

        go.transform.localScale = new Vector3(85, 85, 1);
        go.transform.localPosition = Vector3.zero;


        CardView cardV = go.GetComponent<CardView>();

        cardV.SetShadowEnabled(false);
        cardV.PopulateWithInfo(arena.Arena.Rewards.BestCardReward);


        // The listener ignores the clicked card and always shows the arena's best reward card.
        cardV._cardViewEvent.AddListener((RuntimeCard click) =>
        {

            scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", (popup) => {

                popup.LoadCardInfo(arena.Arena.Rewards.BestCardReward);

            });

        });


        // Clearing before adding keeps each button bound only to the most recently selected arena.
        RewardsButton.onClick.RemoveAllListeners();

        RewardsButton.onClick.AddListener(() => {

            scene.OpenPopup<PopupArenaRewards>("PopupArenaRewards", (popup) => {

                popup.PopulateWithInfo(arena.Arena.Rewards.PowerRewards, arena.Arena);

                popup.Tabs.SetActiveWithSameContent(popup.Tabs.currentTab.gameObject);

            });

        });

        InfoButton.onClick.RemoveAllListeners();

        InfoButton.onClick.AddListener(() => {

            scene.OpenPopup<PopupOneButton>("PopupOneButton", (popup) => {

                popup.Title.text = arena.Arena.ArenaName;

                popup.Message.text = arena.Arena.ArenaDescription;

            });

        });



        EnterButton.onClick.RemoveAllListeners();

        EnterButton.onClick.AddListener(() => {

            // Only the ID and past flag are passed; EnterSingleArena looks the arena up again.
            EnterSingleArena(arena.Arena.ArenaID, arena.Arena.isPast);


        });

    }

    public void EnterSingleArena(int arenaID, bool isPast)
    {

        SingleArena.gameObject.SetActive(true);

        SingleArena.scene = scene;

        // The arena is looked up again by ID and past flag; when none matches, the single arena
        // view opens without new data.
        RuntimeArena arena = Player.Instance.AvailableArenas.Find(x => x.ArenaID == arenaID && x.isPast == isPast);

        if (arena != null)
        {
            SingleArena.PopulateWithInfo(arena);
        }

        gameObject.SetActive(false);

    }

    public void OnHomeClick()
    {
        scene.OpenPopup<PopupLoading>("PopupLoading", (popup) =>
        {
            popup.text.text = "Loading...";
            // The loading popup closes only when the scene load callback runs.
            scene.LoadSceneAsync("City", LoadSceneMode.Single, (callback) => popup.Close());

        });
    }

    // Use this for initialization
    void Start()
    {

    }

}
