/*
 * Level-up popup for spending upgrade points on ENDURANCE and FATIGUE. Start binds three stat
 * counters to the player's named stats and records the starting endurance and fatigue as a
 * baseline. SaveButtonClick sends the differences from that baseline and then asks the server for
 * the player again. ShowRewards fills a row of reward icons from either resource format, and
 * ShowReset adds a single icon for the reset resource.
 */
using CCGKit;
using DG.Tweening;
using Priririo_Main.Scripts.GUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupWithSkills : Popup
{
  public GameObject RewardIcon;
  public List<RuntimeResource> LevelupRewards;
  public Transform RewardTransform;
  public TextMeshProUGUI LvlText;
  [Space]
  private GameObject Stats;
  [Space]
  public Button SaveButton;
  [Space]
  public StatCounterWithDelegate Endurance;
  public StatCounterWithDelegate Fatigue;
  public StatCounterWithDelegate UpgradePoints;
  [Space]
  public GameObject Rewards;
  public GameObject Reset;
  public Button CloseButton;
  BaseScene ThisScene;

  private int Stamina;
  private int Mana;


  private void Awake()
  {
  }


  void Start()
  {
    Endurance.PopulateWithDelegate(Player.Instance.namedStats["ENDURANCE"]);
    Fatigue.PopulateWithDelegate(Player.Instance.namedStats["FATIGUE"]);
    UpgradePoints.PopulateWithDelegate(Player.Instance.namedStats["UPGRADE_POINTS"]);
    // These baselines must be taken before any editing, because StatsChangingData subtracts them
    // so that only the added points are sent.
    Stamina = Endurance.ShowValue();
    Mana = Fatigue.ShowValue();
    LvlText.text = Player.Instance.namedStats["LEVEL"].baseValue.ToString();
  }

  public void ShowRewards(List<ResourceStringData> levelupRewards)
  {
    // Each call starts a new list but leaves any icons already placed under RewardTransform.
    LevelupRewards = new List<RuntimeResource>();
    Rewards.SetActive(true);
    foreach (var item in levelupRewards)
    {
      // Icons are filled through PopulateWithResourceInfo and not PopulateWithInfo, so they do not
      // follow later Amount changes.
      RewardIconUI reward = Instantiate(RewardIcon, RewardTransform).GetComponent<RewardIconUI>();
      var resource = new RuntimeResource(item);
      reward.PopulateWithResourceInfo(resource);
      LevelupRewards.Add(resource);
    }
  }
  public void ShowRewards(List<ResourceData> levelupRewards)
  {
    LevelupRewards = new List<RuntimeResource>();
    Rewards.SetActive(true);
    foreach (var item in levelupRewards)
    {
      RewardIconUI reward = Instantiate(RewardIcon, RewardTransform).GetComponent<RewardIconUI>();
      var resource = new RuntimeResource(item);
      reward.PopulateWithResourceInfo(resource);
      LevelupRewards.Add(resource);
    }
  }

  public void ShowReset()
  {
    Reset.SetActive(true);

    // The icon is placed under Reset, which this call has just shown.
    RewardIconUI reward = Instantiate(RewardIcon, Reset.transform).GetComponent<RewardIconUI>();
    // The reset icon shows the player's "Reset params" resource, with its Amount base value as the
    // count.
    var resource = new RuntimeResource(new ResourceStringData
    {
      Type = Player.Instance.namedResources["Reset params"].type,
      Name = Player.Instance.namedResources["Reset params"].name,
      Count = Player.Instance.namedResources["Reset params"].namedStats["Amount"].baseValue.ToString(),
    });
    reward.PopulateWithResourceInfo(resource);
  }

  public void SaveButtonClick()
  {
    // New values are read from the counters at click time, and the popup closes right away without
    // waiting for the reply.
    IOManager.Instance.SendNewRequest<SetUpgradePoints>("SetUpgradePoints.do", new StatsChangingData(Endurance.ShowValue(), Fatigue.ShowValue(), Stamina, Mana),
      (response) =>
      {
        // Once the points are saved, GetPlayer is requested, and its EmptyResponse result is not
        // used here.
        IOManager.Instance.SendRequestAsync<EmptyResponse>("api/GetPlayer", new SimpleData());
      });
    Close();
  }

  public class StatsChangingData : SimpleData
  {
    public string plusEndurance = "0";
    public string plusFatigue = "0";
    public StatsChangingData(int newEnduranceValue, int newFatigueValue, int stamina, int mana)
    {
      // Example: an endurance counter at 12 with a baseline of 10, and fatigue unchanged at 5,
      // gives plusEndurance "2" and plusFatigue "0".
      plusEndurance = (newEnduranceValue - stamina).ToString();
      plusFatigue = (newFatigueValue - mana).ToString();
    }
  }
  public class SetUpgradePoints : BaseResponse
  {
    public string Success;
    public string AvaliableUpgradePoints;
  }
}
