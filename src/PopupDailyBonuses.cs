/*
 * Builds the daily rewards list from one server response: a daily-bonus row, a premium-bonus row,
 * and one row per daily task, each a copy of DailyTaskPrefab added under Content in that order.
 * Each section is skipped when its part of the response is null. Each row's button ends in one of
 * three states: green with a click handler (collect, or activate for premium), grey as COLLECTED
 * with its listeners removed, or, for unfinished tasks, grey with no handler. Collect clicks send
 * a request and switch the row to COLLECTED in the response callback. The player state is
 * refreshed only when the popup closes.
 */
using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyBonuses : Popup
{
    public GameObject DailyTaskPrefab;
    public Transform Content;

    public Sprite GreenButton;
    public Sprite EmptyButton;

    /// <summary>
    /// Fields arrive as strings. Remaining times go through long.Parse and obtained flags through
    /// bool.Parse. A null or non-numeric time throws; the premium time is the one exception,
    /// because a null there is defaulted. A flag other than "True" or "False" (case-insensitive,
    /// trimmed) also throws. A throw stops building the rows that follow, and rows already added
    /// stay in place.
    /// </summary>
    public void PopulateWithInfo(DailyBonusesResponse data)
    {
        if (data.DailyBonuses != null)
        {
            GameObject row = Instantiate(DailyTaskPrefab);
            // With worldPositionStays false, the row takes Content's layout space directly. Scale
            // and position are then reset so it sits at Content's origin at unit scale.
            row.transform.SetParent(Content,false);
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = Vector3.zero;
            DailyTaskUI taskInst = row.GetComponent<DailyTaskUI>();
            taskInst.Name.text = "Daily Bonus";
            taskInst.Description.text = "Play game Avery day and receive Rewards for it ";
            taskInst.AdditionalText.text = $"Day {data.DailyBonuses.dayNumber}";
            // Each timer gets the remaining time as a long and a key string: "DailyBonus" here,
            // "DailyPremium" for premium, and "DailyTask" plus the id for tasks, so task timers
            // differ by id.
            taskInst.Timer.PopulateWithInfo(new RuntimeTimer(long.Parse(data.DailyBonuses.remainingTime), "DailyBonus"),
                false);
            foreach (ResourceStringData reward in data.DailyBonuses.Rewards)
            {
                GameObject rewardIcon = Instantiate(taskInst.RewardPrefab);
                rewardIcon.transform.SetParent(taskInst.RewardPosition,false);
                // Each new icon is placed before the icons already added, so rewards show in
                // reverse list order: a list [A, B, C] ends up displayed as C, B, A.
                rewardIcon.transform.SetAsFirstSibling();
                rewardIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                rewardIcon.transform.localPosition = Vector3.zero;
                rewardIcon.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
            }
			// An already collected bonus gets the grey sprite, the COLLECTED label and no click
			// handlers, so further taps do nothing.
			if(bool.Parse(data.DailyBonuses.obtained))
			{
				taskInst.ActionButton.image.sprite = EmptyButton;
                taskInst.ActionButtonText.text = "COLLECTED";
                taskInst.ActionButton.onClick.RemoveAllListeners();
			}
			else
			{
				taskInst.ActionButton.image.sprite = GreenButton;
                taskInst.ActionButtonText.text = "COLLECT";
				// The daily row always sends the fixed bonus type "B". The callback does not
				// inspect the response; reaching it is enough to mark the row COLLECTED and drop
				// its handlers.
				taskInst.ActionButton.onClick.AddListener(()=>
				{
					ObtainBonusesRequest request = new ObtainBonusesRequest();
                    request.typeOfDailyBonus = "B";
					IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainDailyBonus.do",request,(EmptyResponseOld response)=>{
						taskInst.ActionButton.image.sprite = EmptyButton;
                taskInst.ActionButtonText.text = "COLLECTED";
                taskInst.ActionButton.onClick.RemoveAllListeners();
					});
				});
			}
        }

        // The premium row differs from the daily one: it uses the "bonus3" background from the
        // daily-bonus graphics collection and hides the info button.
        if (data.PremiumBonuses != null)
        {
            GameObject row = Instantiate(DailyTaskPrefab);
            row.transform.SetParent(Content,false);
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = Vector3.zero;
            DailyTaskUI taskPremInst = row.GetComponent<DailyTaskUI>();
            taskPremInst.Name.text = "Premium Bonus";
            taskPremInst.Description.text = "Pay once and receive Gems avery day, just for entrance the game";
            taskPremInst.InfoButton.gameObject.SetActive(false);
            taskPremInst.AdditionalText.text = $"Every day";
			taskPremInst.Backgroung.sprite = Resources.Load<Sprite>(GameController.Instance.graphics.dailyBonusGraphicCollection + "bonus3");
			// A missing remaining time becomes "0", so the premium timer starts at zero instead of
			// long.Parse throwing on null.
			string time = data.PremiumBonuses.remainingTime ?? "0";
			taskPremInst.Timer.PopulateWithInfo(new RuntimeTimer(long.Parse(time), "DailyPremium"),false);
            // A null ObtainedRewards is treated as premium not yet active. The row shows a single
            // 500 "Premium money" icon built from fixed values and an ACTIVATE button.
            if (data.PremiumBonuses.ObtainedRewards == null)
            {
				GameObject rewardIcon = Instantiate(taskPremInst.RewardPrefab);
                rewardIcon.transform.SetParent(taskPremInst.RewardPosition,false);
                rewardIcon.transform.SetAsFirstSibling();
                rewardIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                rewardIcon.transform.localPosition = Vector3.zero;
                rewardIcon.GetComponent<RewardIconUI>().PopulateWithResourceInfo(new RuntimeResource("Premium money",500,0,int.MaxValue));
				taskPremInst.ActionButton.image.sprite = GreenButton;
                taskPremInst.ActionButtonText.text = "ACTIVATE";
                taskPremInst.ActionButton.onClick.RemoveAllListeners();
				// ACTIVATE opens the shop popup through the parent scene's queue, then closes this
				// popup.
				taskPremInst.ActionButton.onClick.AddListener(() =>
				{
					parentScene.OpenPopupUsingQue<PopupShop>("PopupShop",(shop)=>{

					}, true);
					Close();
				});
            }
            else
            {
                // The days-left count is read from DailyBonuses, not PremiumBonuses; without the
                // daily section the count is left blank and the premium row is still built.
                taskPremInst.AdditionalText.text = $"{data.DailyBonuses?.daysLeft} Days left";
                // For active premium, the icons come from the rewards the server lists as
                // obtained, again in reverse list order.
                foreach(ResourceStringData reward in data.PremiumBonuses.ObtainedRewards)
                {
                    GameObject rewardIcon = Instantiate(taskPremInst.RewardPrefab);
                    rewardIcon.transform.SetParent(taskPremInst.RewardPosition,false);
                    rewardIcon.transform.SetAsFirstSibling();
                    rewardIcon.transform.localScale = new Vector3(1.2f,1.2f,1f);
                    rewardIcon.transform.localPosition = Vector3.zero;
                    rewardIcon.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
                }
                if (bool.Parse(data.PremiumBonuses.obtained))
                {
                    taskPremInst.ActionButton.image.sprite = EmptyButton;
                    taskPremInst.ActionButtonText.text = "COLLECTED";
                    taskPremInst.ActionButton.onClick.RemoveAllListeners();
                }
                else
                {
                    taskPremInst.ActionButton.image.sprite = GreenButton;
                    taskPremInst.ActionButtonText.text = "COLLECT";
                    taskPremInst.ActionButton.onClick.AddListener(() =>
                    {
                        ObtainBonusesRequest request = new ObtainBonusesRequest();
                        // Unlike the daily row's fixed "B", the premium bonus type comes from the
                        // response. It is read from the captured data at click time.
                        request.typeOfDailyBonus = data.PremiumBonuses.typeOfDailyBonus;
                        IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainDailyBonus.do", request, (EmptyResponseOld response) =>
                        {
                            taskPremInst.ActionButton.image.sprite = EmptyButton;
                            taskPremInst.ActionButtonText.text = "COLLECTED";
                            taskPremInst.ActionButton.onClick.RemoveAllListeners();
                        });
                    });
                }
            }
        }

        // Tasks get one row each in list order, with "Level n" text, the "bonus1" background and
        // the info button hidden.
        if (data.Tasks != null)
        {
            foreach (DailyTaskString task in data.Tasks)
            {
                GameObject row = Instantiate(DailyTaskPrefab);
                row.transform.SetParent(Content,false);
                row.transform.localScale = Vector3.one;
                row.transform.localPosition = Vector3.zero;
                DailyTaskUI taskInst = row.GetComponent<DailyTaskUI>();

                taskInst.Name.text = task.name;
                taskInst.Description.text = task.description;
                taskInst.AdditionalText.text = $"Level {task.level}";
                taskInst.InfoButton.gameObject.SetActive(false);
				taskInst.Backgroung.sprite = Resources.Load<Sprite>(GameController.Instance.graphics.dailyBonusGraphicCollection + "bonus1");
                taskInst.Timer.PopulateWithInfo(new RuntimeTimer(long.Parse(task.RemainingTime), "DailyTask" + task.id),
                    false);
                    foreach (ResourceStringData reward in task.Rewards)
                    {
                        GameObject rewardIcon = Instantiate(taskInst.RewardPrefab);
                        rewardIcon.transform.SetParent(taskInst.RewardPosition,false);
                        rewardIcon.transform.SetAsFirstSibling();
                        rewardIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                        rewardIcon.transform.localPosition = Vector3.zero;
                        rewardIcon.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
                    }

                // ProgressText is hidden on both branches. When a count exists, progress is
                // written into the action button label instead, for example "2 / 5". The branches
                // below overwrite that label with COLLECT or COLLECTED, so it remains only for
                // unfinished tasks.
                if (!string.IsNullOrEmpty(task.count))
                {
                    taskInst.ProgressText.gameObject.SetActive(false);
                    taskInst.ActionButtonText.text = $"{task.count} / {task.totalCount}";
                }
                else
                {
                    taskInst.ProgressText.gameObject.SetActive(false);
                }

                // count and totalCount are compared as strings. A count of "5" against a total of
                // "5" makes the task finished; if it is not yet obtained, it gets a green COLLECT
                // button that sends the task id.
                if (!bool.Parse(task.obtained) && task.count == task.totalCount)
                {
                    taskInst.ActionButton.image.sprite = GreenButton;
                    taskInst.ActionButtonText.text = "COLLECT";
                    taskInst.ActionButton.onClick.RemoveAllListeners();
                    taskInst.ActionButton.onClick.AddListener(() =>
                    {
                        ObtainBonusesRequest request = new ObtainBonusesRequest();
                        request.taskID = task.id;
                        // Task rewards use a different endpoint from the bonuses and identify the
                        // task by taskID rather than by bonus type.
                        IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainDailyTaskReward.do", request,
                            (EmptyResponseOld response) =>
                            {
                                taskInst.ActionButton.image.sprite = EmptyButton;
                                taskInst.ActionButtonText.text = "COLLECTED";
                                taskInst.ActionButton.onClick.RemoveAllListeners();
                            });
                    });
                }
                else if (bool.Parse(task.obtained))
                {
                    taskInst.ActionButton.image.sprite = EmptyButton;
                    taskInst.ActionButtonText.text = "COLLECTED";
                    taskInst.ActionButton.onClick.RemoveAllListeners();
                }
				else
				{
					// An unfinished, unobtained task gets a grey button with no handler. Its label
					// stays as the progress text, or as the prefab's text when no count was given.
					taskInst.ActionButton.image.sprite = EmptyButton;
                    taskInst.ActionButton.onClick.RemoveAllListeners();
				}
            }
        }
    }

    public void OnCloseButtonClick()
    {
		// The collect callbacks only change button visuals, so the player state update is
		// requested here, once, as the popup closes.
		IOManager.Instance.UpdatePlayerState();
        Close();
    }
}
