/*
 * Runs the city hub screen. On start it adjusts the left panel for wide screens, sets up chat and
 * asks the server for the player. It also keeps the boss button and the notification badges in
 * step with events on Player.Instance, and it unsubscribes from them in OnDestroy. Most button
 * handlers open a loading popup, load another scene in Single mode once the popup is open, and
 * close the popup in the load callback. The achievements and daily-bonus handlers instead send a
 * request, and they replace the loading popup with the matching popup when the response reports
 * success.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.UI;

public class CityScene : BaseScene
{
	public Button BossesButton;
	public Transform LeftGuiPanel;
	public ButtonWithBower Mail;
	public ButtonWithBower Achivements;
	public ButtonWithBower DailyBonuses;
	public Button Barracks;
	public Button Summon;
	public Button Arena;
	public Button Worlds;

	// Use this for initialization
	void Start()
	{
		// Above a 1.8 width-to-height ratio, for example 2400x1080 at about 2.22, the left panel
		// moves to anchored position (100, 3).
		if (camera.aspect > 1.8)
		{
			LeftGuiPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, 3f);
		}

		CheckChat();
		// The callback does nothing with the reply.
		IOManager.Instance.SendNewRequest<EmptyResponse>("/api/GetPlayer",new SimpleData(),
		delegate (EmptyResponse response)
		{});
		CheckBosses();
		Player.Instance.AvailableBossesChanged.AddListener(CheckBosses);
		UpdateBowers();
		Player.Instance.NewNotification.AddListener(UpdateBowers);

	}
	public void UpdateBowers()
	{
		Mail.UpdateBower(Player.Instance.Notification.Mails);
		Achivements.UpdateBower(Player.Instance.Notification.Achievements);
		DailyBonuses.UpdateBower(Player.Instance.Notification.DailyTasks);
	}
	public void CheckBosses()
	{
		// A boss counts only when it is available and its timer still has time left.
		bool HasActiveBosses = Player.Instance.AvailableBosses.FindAll(x => x.Available && x.Timer.TimeRemain > 0).Count > 0;
		// Clearing first keeps repeated calls from the AvailableBossesChanged event from stacking
		// listeners on the button.
		BossesButton.onClick.RemoveAllListeners();
		BossesButton.onClick.AddListener(delegate ()
		{
			OpenPopup<PopupAvailableBosses>("PopupAvailableBosses", delegate (PopupAvailableBosses popup)
			{
				// The filter runs again at click time, so the popup lists the bosses that are
				// active when the button is clicked.
				popup.PopulateWithInfo(Player.Instance.AvailableBosses.FindAll(x => x.Available && x.Timer.TimeRemain > 0));
			});
		});
		BossesButton.gameObject.SetActive(HasActiveBosses);
	}
	public void OnPortalClick()
	{
		// OpenPopup opens nothing when a PopupLoading already exists in the scene. In that case
		// this callback never runs and the scene load does not start.
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			LoadSceneAsync("WorldsScene", UnityEngine.SceneManagement.LoadSceneMode.Single, delegate (BaseScene callback)
			{
				popup.Close();
			});
		});
	}
	public void OnMailClick()
	{
		OpenPopup<PopupMailBox>("PopupMailBox", delegate (PopupMailBox popup)
		{
		});
	}
	public void OnShipClick()
	{
		OpenPopup<PopupShip>("PopupShip", delegate (PopupShip popup)
		{
			popup.Scene = this;
		});
	}
	public void OnInventoryClick()
	{
		OpenPopup<PopupInventory>("PopupInventory", delegate (PopupInventory popup)
		{
			popup.PopulateWithInfo();
		});
	}
	public void OnBArracksClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			LoadSceneAsync("BarracksScene", UnityEngine.SceneManagement.LoadSceneMode.Single, delegate (BaseScene callback)
			{
				popup.Close();
			});
		});
	}
	public void OnSummonClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			LoadSceneAsync("SummonScene", UnityEngine.SceneManagement.LoadSceneMode.Single, delegate (BaseScene callback)
			{

				popup.Close();
			});
		});
	}
	public void OnActivitiesClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			LoadSceneAsync("ActivitiesScene", UnityEngine.SceneManagement.LoadSceneMode.Single, delegate (BaseScene callback)
			{
				popup.Close();
			});
		});
	}
	public void OnArenaClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			LoadSceneAsync("ArenaScene", UnityEngine.SceneManagement.LoadSceneMode.Single, delegate (BaseScene callback)
			{
				popup.Close();
			});
		});
	}
	public void OnBattletest()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			// Battle loads additively through GameController and does not replace this scene,
			// unlike the other scene handlers.
			GameController.Instance.LoadScene<BattleScene>("Battle", UnityEngine.SceneManagement.LoadSceneMode.Additive, delegate
			{
				popup.Close();
			});
		});
	}
	public void OnGalleryClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			LoadSceneAsync("Gallery", UnityEngine.SceneManagement.LoadSceneMode.Single, delegate
			{
				popup.Close();
			});
		});
	}
	public void OnAchievmentsClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate (PopupLoading popup)
		{
			popup.text.text = "Loading...";
			IOManager.Instance.SendNewRequest<AchievementsResponse>("ShowAchievements.do",new SimpleData(), delegate (AchievementsResponse response)
			{
				// Success is compared as the string "true". Only then is the achievements list
				// cleared and rebuilt from the response, before the achievements popup opens.
				if (response.Success=="true")
				{
					Player.Instance.Achievments.Clear();
					foreach (var ach in response.Achievements)
					{
						Player.Instance.Achievments.Add(new RuntimeAchievement(ach));
					}
					popup.Close();
					OpenPopup<PopupAchievements>("PopupAchievements", delegate (PopupAchievements popupAch)
					{
						popupAch.PopulateWithInfo(true);
					});
				}
			});
		});
	}
	public void OnDailyBonusesClick()
	{
		OpenPopup<PopupLoading>("PopupLoading", delegate(PopupLoading popup)
		{
			popup.text.text = "Loading...";
			IOManager.Instance.SendNewRequest<DailyBonusesResponse>("ShowDailyTasks.do", new SimpleData(), delegate (DailyBonusesResponse response)
			{
				if (response.Success == "true")
				{
					popup.Close();
					OpenPopup<PopupDailyBonuses>("PopupDailyBonus", delegate (PopupDailyBonuses popupDB)
					{
						// The whole response is handed to the popup to fill itself from.
						popupDB.PopulateWithInfo(response);
					});
				}
			});
		});
	}
	public void OnShopClick()
	{
		OpenPopup<PopupShop>("PopupShop", delegate (PopupShop popup)
		{

		});
	}

	// Update is called once per frame
	void Update()
	{

	}
	void OnDestroy()
	{
		// Without this removal, the Player.Instance events would keep references to this scene's
		// methods after it is destroyed.
		Player.Instance.NewNotification.RemoveListener(UpdateBowers);
		Player.Instance.AvailableBossesChanged.RemoveListener(CheckBosses);
	}
}
