/*
 * End-of-battle popup. It fills a list of reward icons and, through the ResourceData overload,
 * also sets the WINNER or DEFEATED header and the winner shard look. Its two buttons leave the
 * battle or replay it through the game controller's battle starter.
 */
using System.Collections.Generic;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupFinishBattle : Popup
{
	public GameObject RewardPrefab;
	public Transform Content;

	public Button OkButton;
    public Button ReplayButton;
	public TextMeshProUGUI Header;
	public UnityEngine.UI.Image Shard;
	public Sprite WinnerShard;
	public Material WinnerShardMaterial;
	public Material LooserShardMaterial;

	/// <summary>
	/// This overload only adds icons; the header and shard keep whatever the prefab or an earlier
	/// call set.
	/// </summary>
	public void PopulateWithInfo(List<ResourceStringData> rewards )
	{
		foreach(ResourceStringData rew in rewards)
		{
			Instantiate(RewardPrefab, Content, false).GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(rew));
		}
	}

	public void PopulateWithInfo(List<ResourceData> rewards, bool isWinner = false )
	{
		// DEFEATED is the default. A win swaps in the winner shard sprite, the winner material and
		// the WINNER header.
		Header.text = "DEFEATED";
		if (isWinner)
		{
			Shard.sprite = WinnerShard;
			Shard.material = WinnerShardMaterial;
			Header.text = "WINNER";	
		}
		foreach (ResourceData rew in rewards)
		{
			Instantiate(RewardPrefab, Content, false).GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(rew));
		}
	}
	
	// Use this for initialization
	void Start () {
		// Runtime listeners are cleared before adding, so each button carries a single runtime
		// handler.
		OkButton.onClick.RemoveAllListeners();
		OkButton.onClick.AddListener(()=> { GameController.Instance.BattleStarter.ExitFromBattle(); });
        ReplayButton.onClick.RemoveAllListeners();
        ReplayButton.onClick.AddListener(() => { GameController.Instance.BattleStarter.ReplayBattle(); });
	}
	
	// Update is called once per frame
	void Update () {

	}
}
