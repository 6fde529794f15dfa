/*
 * Builds the screen for one region: earlier reward icons and location entries are cleared, then
 * the region's rewards, its available locations and, when available, its final boss are listed.
 * Clicking a location stores the region and location in PlayerPrefs and loads the search scene,
 * clicking the boss prepares a boss battle, and the reward button claims the region reward from
 * the server. Progress toward the reward shows as a percentage and as a count.
 */
using CCGKit;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SinglWorldManager : MonoBehaviour
{
    public BaseScene Scene;

    [HideInInspector]public Region world;

    public GameObject LocationPrefab;
    public GameObject FinalBossPrefab;
    public GameObject LocationsScrollView;
    public TextMeshProUGUI WorldName;
    public TextMeshProUGUI WorldDescription;
    public TextMeshProUGUI ProgressText;
    public TextMeshProUGUI CardsFoundText;
    public TextMeshProUGUI CollectedText;
    public Button GetRewardsButton;
    public GameObject RewardPrefab;
    public Transform RewardContent;


    public void PopulateWithInfoWorld(Region world)
    {
        // Scene is taken from the game controller on every call, replacing any Inspector value;
        // the click handlers and the aspect check below read it.
        Scene = GameController.Instance.scene;

        // Destroy is deferred to the end of the frame, so destroying children inside this loop
        // skips none of them.
        foreach (Transform go in RewardContent)
        {
            Destroy(go.gameObject);
        }

        foreach (Transform go in LocationsScrollView.transform)
        {
            Destroy(go.gameObject);
        }

        this.world = world;

        WorldName.text = world.Name;
        WorldDescription.text = world.Description;

        foreach (var reward in world.Rewards)
        {
            GameObject rewardGO = Instantiate(RewardPrefab);
            RewardIconUI rewardIcon = rewardGO.GetComponent<RewardIconUI>();

            rewardGO.transform.SetParent(RewardContent,false);
            rewardGO.transform.localPosition = Vector3.zero;
            rewardGO.transform.localScale = Vector3.one;

            rewardIcon.PopulateWithInfo(new RuntimeResource(reward));
        }

        // Each entry is moved to the front, so the last available location ends up at the top of
        // the list.
        foreach (var location in world.Locations.FindAll(x => x.Available))
        {
            GameObject currentLocationGO = Instantiate(LocationPrefab, LocationsScrollView.transform, false);
            LocationUI locationUI = currentLocationGO.GetComponent<LocationUI>();

            locationUI.PopulateWithInfo(location);

            locationUI.transform.localScale = Vector3.one;
            locationUI.transform.SetAsFirstSibling();

            // A Button is added at runtime so the whole entry becomes clickable.
            Button unlockedLocationButton = currentLocationGO.AddComponent<Button>();
            unlockedLocationButton.onClick.AddListener(() => {
                PlayerPrefs.SetInt("LastRegionID", world.ID);
                PlayerPrefs.SetInt("LastLocationID", location.ID);
                PlayerPrefs.Save();
                Scene.LoadSceneAsync("SearchScene", UnityEngine.SceneManagement.LoadSceneMode.Single, null);
            });
        }

        if (world.FinalBoss != null && world.FinalBoss.Available)
        {
            GameObject currentBossGO = Instantiate(FinalBossPrefab, LocationsScrollView.transform, false);
            var bossUI = currentBossGO.GetComponent<FinalBossUI>();

            bossUI.PopulateWithInfo(world.FinalBoss);

            // The boss is added after the locations and also moved to the front, so it sits above
            // all of them.
            bossUI.transform.SetAsFirstSibling();

            Button bossButton = currentBossGO.AddComponent<Button>();
            bossButton.onClick.AddListener(() => {
                BattleRequest data = new BattleRequest();
                data.armyIndex = Player.Instance.defaultArmy.armyId;
                data.enemyID = bossUI.boss.ID;
                data.enemyType = "FB";


                // When the region with the next ID is available to the player, the second argument
                // is null; otherwise it is "WorldsScene".
                if (Player.Instance.AvailableRegions.Find(x => x.ID == world.ID + 1 && x.Available) != null)
                {
                    GameController.Instance.BattleStarter.PrepareBattle(data, null);
                }
                else
                {
                    GameController.Instance.BattleStarter.PrepareBattle(data, "WorldsScene");
                }
            });
        }

        CollectedText.gameObject.SetActive(world.RewardCardsObtained);
        // The claim button shows only while the reward is unclaimed and the obtained count is at
        // least the required one: 10 of 10 shows it, 9 of 10 hides it.
        GetRewardsButton.gameObject.SetActive(!world.RewardCardsObtained && !(world.CardsForRewardCount > world.CardsForRewardObtained));


        // Example: 7 of 10 gives 0.7, which P0 formats as a whole percentage such as 70%.
        ProgressText.text = string.Format("{0:P0}", (float)world.CardsForRewardObtained / (float)world.CardsForRewardCount);
        CardsFoundText.text = world.CardsForRewardObtained + " / " + world.CardsForRewardCount;

        GetRewardsButton.onClick.RemoveAllListeners();
        GetRewardsButton.onClick.AddListener(() =>
        {
            GameController.Instance.scene.OpenPopup<PopupLoading>("PopupLoading", loading => {

                SingleRegionProgressData request = new SingleRegionProgressData();
                request.regionID = world.ID;
                
                IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainRegionReward.do", request, response =>
                {
                    loading.Close();
                    // Success is a string read with bool.Parse; only a true reply marks the region
                    // claimed and hides the button.
                    if (bool.Parse(response.Success))
                    {
                        world.RewardCardsObtained = true;
                        GetRewardsButton.gameObject.SetActive(false);
                    }
                });
                
            }, true);
        });

        // Example: an aspect of 2.17 scales the list by 1.4, 1.78 scales it by 1.2, and 1.33
        // leaves its scale unchanged.
        if (Scene.camera.aspect > 1.9f)
        {
            LocationsScrollView.transform.localScale = Vector3.one * 1.4f;
        }
        else if (Scene.camera.aspect > 1.5f)
        {
            LocationsScrollView.transform.localScale = Vector3.one * 1.2f;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
