/*
 * Lists an arena's rewards as RewadSlotUI rows under Content, using one overload for position
 * rewards and one for power rewards. The first fill wires two tabs once: the first tab to power
 * rewards and the second to position rewards. While the popup is enabled, it turns off needPreview
 * on every CardView in the scene, and it turns it back on when the popup is destroyed.
 */
using CCGKit;
using System.Collections.Generic;
using UnityEngine;
public class PopupArenaRewards : Popup
{
    public GameObject RewardSlotPrefab;
    public Transform Content;
    public CCGKit.GUI.TabController Tabs;
    [HideInInspector]
    public RuntimeArena Arena;
    /// <summary>
    /// Set after AddTabListners runs, so tab handlers are bound at most once per popup instance.
    /// </summary>
    bool tabsActionsSeted;
    public void PopulateWithInfo (List<PositionReward> rewards,RuntimeArena arena)
    {
        // Stored so the tab handlers read Arena.Rewards when the tab is clicked, not when the
        // handler is bound.
        Arena = arena;
        // Old rows are removed first, so switching tabs replaces the list instead of appending to
        // it.
        foreach (Transform child in Content.transform) {
            Destroy (child.gameObject);
        }
        foreach (var rt in rewards) {
            GameObject reward = Instantiate (RewardSlotPrefab);
            // Each slot is parented without keeping its world position, then its local position
            // and scale are reset so it follows Content's layout.
            reward.transform.SetParent (Content,false);
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localScale = new Vector3 (1,1,1);
            reward.GetComponent<RewadSlotUI> ().PopulateWithInfo (rt, arena);
        }
        // Only the first fill, whichever overload runs it, wires the tabs.
        if (!tabsActionsSeted) {
            AddTabListners ();
        }
    }
    /// <summary>
    /// Same as the position-reward overload, but for PowerReward entries.
    /// </summary>
    public void  PopulateWithInfo (List<PowerReward> rewards,RuntimeArena arena)
    {
        Arena = arena;
        foreach (Transform child in Content.transform) {
            Destroy (child.gameObject);
        }
        foreach (var rt in rewards) {
            GameObject reward = Instantiate (RewardSlotPrefab);
            reward.transform.SetParent (Content,false);
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localScale = new Vector3 (1,1,1);
            reward.GetComponent<RewadSlotUI> ().PopulateWithInfo (rt, arena);
        }
        if (!tabsActionsSeted) {
            AddTabListners ();
        }
    }

    public void AddTabListners()
    {
        Tabs.CreateListTabsWithoutContent ();
        // With fewer than two tabs, no click events are bound, yet the flag below is still set, so
        // binding is not retried.
        if (Tabs.TabsList.Count > 1) {
            var firstTabAction = new UnityEngine.Events.UnityEvent ();
            firstTabAction.AddListener (() => PopulateWithInfo(Arena.Rewards.PowerRewards,Arena));
            var secondTabAction = new UnityEngine.Events.UnityEvent ();
            secondTabAction.AddListener (() => PopulateWithInfo(Arena.Rewards.PositionRewards,Arena));
            // The tab order is fixed: index 0 shows power rewards and index 1 shows position
            // rewards.
            Tabs.SetSimpleClickEvent(Tabs.TabsList[0],firstTabAction);
            Tabs.SetSimpleClickEvent(Tabs.TabsList[1],secondTabAction);


        }
        tabsActionsSeted = true;
    }

    /// <summary>
    /// Restores card previews for every CardView found when the popup is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (FindObjectsOfType<CardView> ().Length == 0) {
            return;
        }
        foreach (CardView cav in FindObjectsOfType<CardView>()) {
            cav.needPreview = true;
        }
    }

    /// <summary>
    /// Disables card previews on all CardViews while this popup is shown.
    /// </summary>
    private void OnEnable()
    {
        if (FindObjectsOfType<CardView> ().Length == 0) {
            return;
        }
        foreach (CardView cav in FindObjectsOfType<CardView>()) {
            cav.needPreview = false;
        }

    }

    // Update is called once per frame
    void Update ()
    {
	}
}
