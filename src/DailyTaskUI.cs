/*
 * Fills a daily-task row from a DailyTaskString: name and description texts, an optional progress
 * caption, and one reward icon per reward entry, each built from RewardPrefab and filled through
 * RewardIconUI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CCGKit;
using DG.Tweening;
using Priririo_Main;

public class DailyTaskUI : MonoBehaviour
{
    public GameObject RewardPrefab;
    public Transform RewardPosition;
    public Button InfoButton;
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI ProgressText;
    public TextMeshProUGUI AdditionalText;
    public Button ActionButton;
    public TextMeshProUGUI ActionButtonText;
    public Image Backgroung;
    public TimerUI Timer;

    public void PopulateWithInfo(DailyTaskString data)
    {
        Name.text = data.name;
        Description.text = data.description;
        ProgressText.gameObject.SetActive(false);

        // With a non-empty count, the "count / totalCount" text goes onto the action button's
        // label; ProgressText ends up hidden in either branch.
        if (!string.IsNullOrEmpty(data.count))
        {
            ActionButtonText.text = data.count + " / " + data.totalCount;
        }
        else
        {
            ProgressText.gameObject.SetActive(false);
        }


        foreach (var reward in data.Rewards)
        {
            var rewardGO = Instantiate(RewardPrefab);
            rewardGO.transform.SetParent(RewardPosition, false);
            // Each new icon moves to the front of RewardPosition's children, so rewards appear in
            // reverse list order. Earlier icons are not removed here, so repeated calls add more.
            rewardGO.transform.SetAsFirstSibling();
            rewardGO.transform.localScale = new Vector3(1, 1);
            rewardGO.transform.localPosition = Vector3.zero;
            rewardGO.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
        }

    }
}
