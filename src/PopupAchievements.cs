/*
 * Fills Content with one AchievementUI row per RuntimeAchievement in the shared
 * Player.Instance.Achievments list. Uncollected rows get two buttons: one switches this popup to a
 * chain view built from every configured achievement of the same Type, and the other requests the
 * reward. After the reward request returns, the code reloads all achievements from
 * ShowAchievements.do and rebuilds the shared list in place. It then asks parentScene to open a
 * new PopupAchievements, while this popup closes. Each view calls ClearContent first, which also
 * hides BackButton; only the chain view turns it back on.
 */
using CCGKit;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CCGKit.Priririo_Main.Scripts.GUI;


public class PopupAchievements : Popup
{
    public GameObject SinglAcievmentPrefab, RewardPrefab;
    public Transform Content;
    public Button CloseButton;
    public Button BackButton;
    /// <summary>
    /// needSort false keeps the list's current order. The back button uses this path.
    /// </summary>
    public void PopulateWithInfo(bool needSort = true)
    {

        ClearContent();
        if (needSort) {
            // Sorts in place by remaining amount, ascending. Needed 10 with Progress 8 (2 left)
            // comes before Needed 5 with Progress 0 (5 left). Because the shared Player list is
            // mutated, the order persists after the popup closes.
            Player.Instance.Achievments.Sort ((x, x1) => (x.Needed - x.Progress).CompareTo (x1.Needed - x1.Progress));
            // FindAll keeps the sorted order, so collected achievements move to the end in the
            // same relative order.
            var collecteds = Player.Instance.Achievments.FindAll (x => x.Collected);
            foreach (var ach in collecteds) {
                Player.Instance.Achievments.Remove (ach);
            }
            Player.Instance.Achievments.AddRange (collecteds);
        }
        foreach (RuntimeAchievement achievement in Player.Instance.Achievments)
        {
            // Passing false for worldPositionStays makes the row take Content's local layout.
            var row = Instantiate(SinglAcievmentPrefab, Content,false);
            AchievementUI ach = row.GetComponent<AchievementUI>();
            ach.PopulateWithInfo(achievement);
            // A collected row is read-only: both buttons are hidden and only CollectedText is
            // shown.
            if (achievement.Collected)
            {
                ach.SeeAllButton.gameObject.SetActive(false);
                ach.GetItButton.gameObject.SetActive(false);
                ach.CollectedText.gameObject.SetActive(true);
            }
            else
            {
                // Each foreach iteration has its own achievement variable, so every row's lambdas
                // act on that row's achievement.
                ach.SeeAllButton.onClick.AddListener(() =>
                {
                    PopulateWithChailInfo(achievement);
                });
                ach.GetItButton.onClick.AddListener(() =>
                {
                    ObtainAchievmentRequest obtainAchievment = new ObtainAchievmentRequest();
                    obtainAchievment.achievementID = achievement.ID;
                    // The request runs as a coroutine on this popup. Its reply's content is not
                    // read; it only triggers the reload.
                    StartCoroutine(IOManager.Instance.SendRequest
                        <EmptyResponseOld>("ObtainAchievementReward.do",
                            obtainAchievment, (response) =>
                            {
                                IOManager.Instance.SendNewRequest<AchievementsResponse>("ShowAchievements.do",
                                    new SimpleData(), (response2) =>
                                    {
                                        // Success is compared as the string "true", not as a bool.
                                        if (response2.Success == "true")
                                        {
                                            // The shared list is cleared and fully rebuilt from
                                            // the reply, so stale entries and the old sort order
                                            // are dropped.
                                            Player.Instance.Achievments.Clear();
                                            foreach (AchievementStrings achdata in response2.Achievements)
                                            {
                                                Player.Instance.Achievments.Add(new RuntimeAchievement(achdata)); 
                                            }
                                            // The new popup's PopulateWithInfo is called with the
                                            // default needSort, so the fresh list is sorted again.
                                            parentScene.OpenPopupUsingQue<PopupAchievements>("PopupAchievements",
                                                (popupAch) => {  popupAch.PopulateWithInfo();}, true);
                                        }
                                    });
                                // Close is called right after SendNewRequest is invoked. The reply
                                // handler above then reaches the scene through parentScene.
                                Close();
                            }));
                });
            }
        }
       
       
    }

    /// <summary>
    /// Builds a read-only list of every configured step for parent's Type, with each step
    /// constructed from its AchievementData and parent.Progress.
    /// </summary>
    public void PopulateWithChailInfo(RuntimeAchievement parent)
    {
        ClearContent();
        var chain = Player.Instance.config.AchievmentsFullList.FindAll(x => x.Type == parent.Type);
        var rchain = new List<RuntimeAchievement>();
        foreach (AchievementData ad in chain)
        {
            RuntimeAchievement ra = new RuntimeAchievement(ad, parent.Progress);
            rchain.Add(ra);
        }
       
        foreach (RuntimeAchievement achievement in rchain)
        {
            var row = Instantiate(SinglAcievmentPrefab, Content, false);
            AchievementUI ach = row.GetComponent<AchievementUI>();
            ach.PopulateWithInfo(achievement);
           
            ach.SeeAllButton.gameObject.SetActive(false);
            ach.GetItButton.gameObject.SetActive(false);
            // A step shows CollectedText when its progress reaches its Needed. With Progress 7, a
            // step needing 5 is marked and one needing 10 is not. This marks reached steps, not
            // claimed rewards.
            if (achievement.Progress >= achievement.Needed)
            {
                ach.CollectedText.gameObject.SetActive(true);
            }
        }
        BackButton.gameObject.SetActive(true);
        // The back button's listener is replaced every time the chain view opens, so it keeps one
        // handler however often the view is visited.
        BackButton.onClick.RemoveAllListeners();
        // Back rebuilds the main list without re-sorting, relying on the order already stored in
        // the shared list.
        BackButton.onClick.AddListener(()=>PopulateWithInfo(false));
    }

    /// <summary>
    /// Destroys every row under Content and hides BackButton. Both views call this first.
    /// </summary>
    public void ClearContent()
    {
        BackButton.gameObject.SetActive(false);
        // Unity's Destroy takes effect at the end of the frame, so destroying children while
        // iterating Content skips none.
        foreach (Transform child in Content)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Asks IOManager to update the player state, passing null, and then closes the popup.
    /// </summary>
    public void OnCloseButtonClick()
    {
        IOManager.Instance.UpdatePlayerState(null);
        Close();
    }

    /// <summary>
    /// Performs the same reload-and-reopen as the reward button's inline handler: it fetches
    /// achievements, rebuilds the shared list, reopens the popup through parentScene, then closes
    /// this one.
    /// </summary>
    void OnAchievementRewardObtained(EmptyResponseOld response)
    {
        IOManager.Instance.SendNewRequest<AchievementsResponse>("ShowAchievements.do",
                                                new SimpleData(), (response2) =>
                                                {
                                                    if (response2.Success == "true")
                                                    {
                                                        Player.Instance.Achievments.Clear();
                                                        foreach (AchievementStrings achdata in response2.Achievements)
                                                        {
                                                            Player.Instance.Achievments.Add(new RuntimeAchievement(achdata));
                                                        }
                                                        parentScene.OpenPopupUsingQue<PopupAchievements>("PopupAchievements",
                                                            (popupAch) => { popupAch.PopulateWithInfo(); }, true);
                                                    }
                                                });
        Close();
    }
}
