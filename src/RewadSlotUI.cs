/*
 * Fills one arena reward tier row: it shows the tier's threshold, marks it completed from the
 * player's arena state, and adds one reward icon per resource under Content. Power tiers complete
 * once power reaches Count; position tiers complete when the place lies inside their range.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewadSlotUI : MonoBehaviour
{
    public Image Icon;
    public TextMeshProUGUI RewardCost;
    public TextMeshProUGUI Completed;
    public Transform Content;
    public GameObject RewardPrefab;

    [HideInInspector]
    public CCGKit.RuntimeArena Arena;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PopulateWithInfo(CCGKit.ArenaReward reward, CCGKit.RuntimeArena arena)
    {
        Arena = arena;

        if (reward is CCGKit.PowerReward)
        {
            CCGKit.PowerReward currentReward = reward as CCGKit.PowerReward;
            RewardCost.text = currentReward.Count.ToString();

            // Completion needs participation and power at or above Count: with Count 500, power
            // 480 hides the mark and power 500 shows it.
            if (arena.PlayerState.Participate && arena.PlayerState.Power.baseValue >= currentReward.Count)
            {
                Completed.gameObject.SetActive(true);
            }
            else
            {
                Completed.gameObject.SetActive(false);
            }
        }
        else if (reward is CCGKit.PositionReward)
        {
            CCGKit.PositionReward currentReward = reward as CCGKit.PositionReward;
            RewardCost.text = currentReward.positionMin + " - " + currentReward.positionMax;

            // Completion here checks that the player's place lies within the tier's range, from
            // positionMin to positionMax.
            if (arena.PlayerState.Participate && arena.PlayerState.Place.baseValue >= currentReward.positionMin && arena.PlayerState.Place.baseValue <= currentReward.positionMax)
            {
                Completed.gameObject.SetActive(true);
            }
            else
            {
                Completed.gameObject.SetActive(false);
            }
        }



        // This loop runs for any reward type, so a tier that is neither power nor position still
        // lists its rewards while its cost text and mark are left untouched.
        foreach (var resourceData in reward.Rewards)
        {
            GameObject newReward = Instantiate(RewardPrefab);

            // Passing false makes the icon keep its local values rather than its world position,
            // and position and scale are then reset.
            newReward.transform.SetParent(Content, false);
            newReward.transform.localPosition = Vector3.zero;
            newReward.transform.localScale = new Vector3(1, 1, 1);

            newReward.GetComponent<RewardIconUI>().PopulateWithInfo(new CCGKit.RuntimeResource(resourceData));
        }
    }
}
