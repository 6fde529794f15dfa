/*
 * Shows one opened mail with its reward icons and action buttons. PopulateWithRewards spawns a
 * reward icon for each entry under RewardsContent and then reveals the claim button, or hides the
 * rewards area when there is nothing to show. The other methods switch the answer, delete and
 * claim buttons on or off.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using CCGKit;
using System.Collections.Generic;

public class MailFullPrefab : MonoBehaviour
{

    public TextMeshProUGUI mailFullText;
    public Button Answer;
    public Button Delete;
    public Button GetRewards;
    public Transform RewardsContent;
    public GameObject RewardPrefab;

    public void PopulateWithRewards(List<ResourceStringData> rewards)
    {
        
        // A null or empty list hides the whole rewards area and returns early, leaving the claim
        // button in whatever state it already had.
        if (rewards == null || rewards.Count <= 0 )
        {
            RewardsContent.gameObject.SetActive(false);
            return;
        }
        
        foreach (ResourceStringData t in rewards)
        {
            GameObject reward = Instantiate(RewardPrefab, RewardsContent, false);
            RewardIconUI rewardUI = reward.GetComponent<RewardIconUI>();
            // When the prefab has no RewardIconUI, the icon is still spawned but left unfilled,
            // because the call is null-conditional.
            rewardUI?.PopulateWithInfo(new RuntimeResource(t));

        }

        ShowGetRewardsButton();

    }
    public void HideButtons()
    {
        Delete.gameObject.SetActive(false);
        Answer.gameObject.SetActive(false);
        GetRewards.gameObject.SetActive(false);
    }

    public void ShowGetRewardsButton()
    {
        GetRewards.gameObject.SetActive(true);
    }

    public void ShowAnswerAndDeleteButtons()
    {
        Delete.gameObject.SetActive(true);
        Answer.gameObject.SetActive(true);
    }
}
