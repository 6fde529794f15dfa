using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the daily bonus, premium bonus and daily task rows from one server response. Each section
/// is skipped when its part of the response is null.
/// </summary>
public class PopupDailyBonuses : Popup
{
    public GameObject DailyTaskPrefab;
    public Transform Content;

    public Sprite GreenButton;
    public Sprite EmptyButton;

    /// <summary>
    /// The server sends flags and times as strings, so bool.Parse and long.Parse throw on null or
    /// malformed values and stop the rows that follow from being built.
    /// </summary>
    public void PopulateWithInfo(DailyBonusesResponse data)
    {
        if (data.DailyBonuses != null)
        {
            GameObject obj_1 = Instantiate(DailyTaskPrefab);
            obj_1.transform.SetParent(Content,false);
            obj_1.transform.localScale = Vector3.one;
            obj_1.transform.localPosition = Vector3.zero;
            DailyTaskUI taskInst = obj_1.GetComponent<DailyTaskUI>();
            taskInst.Name.text = "Daily Bonus";
            taskInst.Description.text = "Play game Avery day and receive Rewards for it ";
            taskInst.AdditionalText.text = $"Day {data.DailyBonuses.dayNumber}";
            // The timer key "DailyBonus" is fixed, so there is only ever one daily bonus row per
            // popup.
            taskInst.Timer.PopulateWithInfo(new RuntimeTimer(long.Parse(data.DailyBonuses.remainingTime), "DailyBonus"),
                false);
            foreach (ResourceStringData reward in data.DailyBonuses.Rewards)
            {
                GameObject obj_3 = Instantiate(taskInst.RewardPrefab);
                obj_3.transform.SetParent(taskInst.RewardPosition,false);
                // Each reward is moved to the first sibling, so rewards show in reverse order of
                // the list.
                obj_3.transform.SetAsFirstSibling();
                obj_3.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                obj_3.transform.localPosition = Vector3.zero;
                obj_3.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
            }
			// A collected bonus loses all listeners, so pressing the button again sends no
			// request.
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
				// The button only switches to COLLECTED inside the response callback, so repeated
				// taps before the reply each send a request.
				taskInst.ActionButton.onClick.AddListener(()=>
				{
					ObtainBonusesRequest obj = new ObtainBonusesRequest();
                    // The daily bonus always asks for type "B"; the premium row sends the type the
                    // server gave it.
                    obj.typeOfDailyBonus = "B";
					IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainDailyBonus.do",obj,(EmptyResponseOld response)=>{
						taskInst.ActionButton.image.sprite = EmptyButton;
                taskInst.ActionButtonText.text = "COLLECTED";
                taskInst.ActionButton.onClick.RemoveAllListeners();
					});
				});
			}
        }

        if (data.PremiumBonuses != null)
        {
            GameObject obj_1 = Instantiate(DailyTaskPrefab);
            obj_1.transform.SetParent(Content,false);
            obj_1.transform.localScale = Vector3.one;
            obj_1.transform.localPosition = Vector3.zero;
            DailyTaskUI taskPremInst = obj_1.GetComponent<DailyTaskUI>();
            taskPremInst.Name.text = "Premium Bonus";
            taskPremInst.Description.text = "Pay once and receive Gems avery day, just for entrance the game";
            taskPremInst.InfoButton.gameObject.SetActive(false);
            taskPremInst.AdditionalText.text = $"Every day";
			taskPremInst.Backgroung.sprite = Resources.Load<Sprite>(GameController.Instance.graphics.dailyBonusGraphicCollection + "bonus3");
			// A null premium remaining time becomes "0", so long.Parse gets a value; the daily
			// bonus and task timers have no such fallback.
			string time = data.PremiumBonuses.remainingTime ?? "0";
			taskPremInst.Timer.PopulateWithInfo(new RuntimeTimer(long.Parse(time), "DailyPremium"),false);
            // Null ObtainedRewards marks the premium bonus as not yet bought: it shows a fixed
            // preview reward and an ACTIVATE button that opens the shop.
            if (data.PremiumBonuses.ObtainedRewards == null)
            {
				GameObject obj_2 = Instantiate(taskPremInst.RewardPrefab);
                obj_2.transform.SetParent(taskPremInst.RewardPosition,false);
                obj_2.transform.SetAsFirstSibling();
                obj_2.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                obj_2.transform.localPosition = Vector3.zero;
                // This preview amount of 500 is fixed here and not read from the response.
                obj_2.GetComponent<RewardIconUI>().PopulateWithResourceInfo(new RuntimeResource("Premium money",500,0,int.MaxValue));
				taskPremInst.ActionButton.image.sprite = GreenButton;
                taskPremInst.ActionButtonText.text = "ACTIVATE";
                taskPremInst.ActionButton.onClick.RemoveAllListeners();
				taskPremInst.ActionButton.onClick.AddListener(() =>
				{
					// The shop is queued before this popup closes, so it opens once the close
					// completes.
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
                foreach(ResourceStringData reward in data.PremiumBonuses.ObtainedRewards)
                {
                    GameObject obj = Instantiate(taskPremInst.RewardPrefab);
                    obj.transform.SetParent(taskPremInst.RewardPosition,false);
                    obj.transform.SetAsFirstSibling();
                    obj.transform.localScale = new Vector3(1.2f,1.2f,1f);
                    obj.transform.localPosition = Vector3.zero;
                    obj.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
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
                        ObtainBonusesRequest obj = new ObtainBonusesRequest();
                        obj.typeOfDailyBonus = data.PremiumBonuses.typeOfDailyBonus;
                        IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainDailyBonus.do", obj, (EmptyResponseOld response) =>
                        {
                            taskPremInst.ActionButton.image.sprite = EmptyButton;
                            taskPremInst.ActionButtonText.text = "COLLECTED";
                            taskPremInst.ActionButton.onClick.RemoveAllListeners();
                        });
                    });
                }
            }
        }

        if (data.Tasks != null)
        {
            foreach (DailyTaskString task in data.Tasks)
            {
                GameObject obj_1 = Instantiate(DailyTaskPrefab);
                obj_1.transform.SetParent(Content,false);
                obj_1.transform.localScale = Vector3.one;
                obj_1.transform.localPosition = Vector3.zero;
                DailyTaskUI taskInst = obj_1.GetComponent<DailyTaskUI>();

                taskInst.Name.text = task.name;
                taskInst.Description.text = task.description;
                taskInst.AdditionalText.text = $"Level {task.level}";
                taskInst.InfoButton.gameObject.SetActive(false);
				taskInst.Backgroung.sprite = Resources.Load<Sprite>(GameController.Instance.graphics.dailyBonusGraphicCollection + "bonus1");
                // The timer key includes the task id so each task keeps its own countdown.
                taskInst.Timer.PopulateWithInfo(new RuntimeTimer(long.Parse(task.RemainingTime), "DailyTask" + task.id),
                    false);
                    foreach (ResourceStringData reward in task.Rewards)
                    {
                        GameObject obj_3 = Instantiate(taskInst.RewardPrefab);
                        obj_3.transform.SetParent(taskInst.RewardPosition,false);
                        obj_3.transform.SetAsFirstSibling();
                        obj_3.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                        obj_3.transform.localPosition = Vector3.zero;
                        obj_3.GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
                    }

                // Both branches hide ProgressText; progress is written onto the button label
                // instead.
                if (!string.IsNullOrEmpty(task.count))
                {
                    taskInst.ProgressText.gameObject.SetActive(false);
                    taskInst.ActionButtonText.text = $"{task.count} / {task.totalCount}";
                }
                else
                {
                    taskInst.ProgressText.gameObject.SetActive(false);
                }

                // COLLECT only appears when the task is unclaimed and the count strings match
                // exactly, e.g. "5" and "5". The label overwrites the progress text from above.
                if (!bool.Parse(task.obtained) && task.count == task.totalCount)
                {
                    taskInst.ActionButton.image.sprite = GreenButton;
                    taskInst.ActionButtonText.text = "COLLECT";
                    taskInst.ActionButton.onClick.RemoveAllListeners();
                    taskInst.ActionButton.onClick.AddListener(() =>
                    {
                        ObtainBonusesRequest obj = new ObtainBonusesRequest();
                        obj.taskID = task.id;
                        IOManager.Instance.SendNewRequest<EmptyResponseOld>("ObtainDailyTaskReward.do", obj,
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
					taskInst.ActionButton.image.sprite = EmptyButton;
                    taskInst.ActionButton.onClick.RemoveAllListeners();
				}
            }
        }
    }

    /// <summary>
    /// Player state is refreshed on close so rewards collected here show up elsewhere.
    /// </summary>
    public void OnCloseButtonClick()
    {
		IOManager.Instance.UpdatePlayerState();
        Close();
    }
}
