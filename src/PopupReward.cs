/*
 * Lists reward icons under Content, one per entry, from either string-based or typed resource
 * data, and closes when OK is pressed.
 */
using Priririo_Main;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupReward : Popup
{
    public GameObject RewardPrefab;

    public Transform Content;

    public Button OkButton;


    /// <summary>
    /// Each entry is wrapped in a new RuntimeResource so RewardIconUI gets one input type from both
    /// overloads; existing icons are not removed, so each call adds to the list.
    /// </summary>
    public void PopulateWithInfo(List<CCGKit.ResourceStringData> rewards) {
        foreach (var rewardItem in rewards) {
            GameObject rewardObj = Instantiate(RewardPrefab, Content, false);
            RewardIconUI reward = rewardObj.GetComponent<RewardIconUI>();
            reward.PopulateWithInfo(new CCGKit.RuntimeResource(rewardItem));
        }
    }

    public void PopulateWithInfo(List<CCGKit.ResourceData> rewards) {
        foreach (var rewardItem in rewards) {
            GameObject rewardObj = Instantiate(RewardPrefab, Content, false);
            RewardIconUI reward = rewardObj.GetComponent<RewardIconUI>();
            reward.PopulateWithInfo(new CCGKit.RuntimeResource(rewardItem));
        }
    }

    void Start()
    {
        OkButton.onClick.AddListener(() => {
            Close();
        });
    }

    private void Update()
    {

    }
}
