/*
 * Detailed card view with tabs. LoadCardInfo spawns a large card view sized to the camera's aspect
 * ratio, fills the description and ability texts, and wires the upgrade, merge and combo tab
 * buttons found through the tab controller. Opening the combo tab rebuilds the list of combo slots
 * and moves a given combo to the top. Upgrade and merge are offered only for cards in the player's
 * reserve. PopulateWithCardInfo clears the previous card before loading another, and ChangeTab
 * switches the shown content object, tracked in CurrentTab.
 */
using DG.Tweening;
using Priririo_Main.Scripts.GUI;
using System.Linq;
using CCGKit.GUI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupFullCardInfo : Popup
{
	public TextMeshProUGUI descriptionText;
	public TextMeshProUGUI skillName;
	public TextMeshProUGUI skillText;

	public GameObject closeButton;

	public GameObject Window;
	public GameObject DescriptionWindow;
	public GameObject SkillWindow;
	public GameObject AbilitySlotPrefab;
	public GameObject CardPrefab;
	public GameObject CardIconPrefab;
	public GameObject CardPosition;
	public GameObject AbilitiesPanel;
	
	public GameObject AbilityInfoWindow;
	public GameObject AbilityInfoContent;
	public TextMeshProUGUI AbilityInfoName;
	public TextMeshProUGUI AbilityInfoDescription;
	public GameObject AbilityInfoMembersPanel;
	
	public TextMeshProUGUI buttonText;

	public UpgradeCard Upgrade;
    public MergingManager Merge;
    public GameObject Info;
    public GameObject CurrentTab;
    public Transform ActionButtonTransform;
    public CCGKit.RuntimeCard card;
	public CardView cardView;

	public float scaleFactor;

	public  TabController	tabController;

	public Button UpgradeButton;
	public Button MergeButton;
	public Button ComboButton;

	public void LoadCardInfo(RuntimeCard card, TeamAbility currentCombo = null)
	{
		// Camera aspect picks the sizes. Below 1.5 the card is scaled 120 and the abilities panel
		// is untouched. From 1.5 to below 1.8 (for example 16:9 ≈ 1.78) the card is 120 and the
		// panel 0.8. At 1.8 and above (for example 19.5:9 ≈ 2.17) the card is 100 and the panel
		// 0.6.
		scaleFactor = parentScene.camera.aspect;
		this.card = card;
		GameObject currentcard = Instantiate(CardPrefab);
        
		cardView = currentcard.GetComponent<CardView>();
		cardView.PopulateWithInfo(card);
        // The SortingGroup makes all of the card's renderers sort as one unit on the GameUI layer
        // at order 5.
        SortingGroup group = currentcard.AddComponent<SortingGroup>();
        group.sortingLayerName = "GameUI";
        group.sortingOrder = 5;
        
        // The card is parented without keeping its world position, then moved onto the anchor's
        // world position.
        cardView.transform.SetParent(CardPosition.transform,false);
		cardView.transform.position = CardPosition.transform.position;
		if (scaleFactor < 1.5f)
			cardView.transform.localScale = Vector3.one * 120;
		else if (scaleFactor < 1.8f)
		{
			cardView.transform.localScale = Vector3.one * 120;
			AbilitiesPanel.transform.localScale = Vector3.one * 0.8f;
		}
		else
		{
			cardView.transform.localScale = Vector3.one * 100;
			AbilitiesPanel.transform.localScale = Vector3.one * 0.6f;
		}
		skillName.text = card.AbilityName;
		skillText.text = card.AbilityDescription;

		descriptionText.text = card.Description;

		// The upgrade and merge tab buttons are found through the content tab that carries the
		// matching component, and their clicks fill that panel with this card.
		UpgradeCard upg = tabController.ContentTabs.Find(x=>x.GetComponent<UpgradeCard>() != null ).GetComponent<UpgradeCard>();
		UpgradeButton = tabController.GetTabButtonFromContent(upg.gameObject,true);
		UnityEvent upgradeClick = new UnityEvent();
		upgradeClick.AddListener(OnUpgradeButtonClick);
		tabController.SetSimpleClickEvent(UpgradeButton.gameObject,upgradeClick);
		
		MergingManager merg = tabController.ContentTabs.Find(x=>x.GetComponent<MergingManager>() != null ).GetComponent<MergingManager>();
		MergeButton = tabController.GetTabButtonFromContent(merg.gameObject,false);
		UnityEvent mergeClick = new UnityEvent();
		mergeClick.AddListener(OnMergeButtonClick);
		tabController.SetSimpleClickEvent(MergeButton.gameObject,mergeClick);

		// The combo button is the key at index 1 of TabsDictionary; index 0 is the tab opened when
		// no combo is given. Its click reloads the slots with this call's combo, so that combo
		// stays first on later clicks.
		ComboButton = tabController.TabsDictionary.Keys.ToList()[1].GetComponent<Button>();
		UnityEvent comboClick = new UnityEvent();
		comboClick.AddListener(()=> LoadAbilityInfo(currentCombo));
		tabController.SetSimpleClickEvent(ComboButton.gameObject,comboClick);
		
		if (currentCombo != null)
		{
			tabController.SetActive(ComboButton.gameObject);
		}
		else
		{
			tabController.SetActive(tabController.TabsDictionary.Keys.ToList()[0].gameObject);
		}

		// Upgrade and Merge buttons are shown only when a card with the same Id is in
		// cardsInReserv; otherwise both are hidden.
		var isReserv = Player.Instance.cardsInReserv.Find(x => x.Id == card.Id) != null;

		UpgradeButton.gameObject.SetActive(isReserv);
		MergeButton.gameObject.SetActive(isReserv);
	}

	public void LoadAbilityInfo(TeamAbility currentCombo = null)
	{
		// Old slots are destroyed first so repeated opens don't duplicate entries.
		// GetComponentsInChildren returns an array, so the destroys don't disturb the loop.
		foreach (ComboSlotUI slot in AbilityInfoContent.GetComponentsInChildren<ComboSlotUI>())
		{
			Destroy(slot.gameObject);
		}
		
		tabController.SetActive(ComboButton.gameObject);

		foreach (var combo in card.GetCombos())
		{
			var comboSlot = Instantiate(AbilitySlotPrefab, AbilityInfoContent.transform, false);
			comboSlot.GetComponent<ComboSlotUI>().PopulateWithInfo(combo, this);
			// The slot whose Id matches currentCombo moves to the first sibling position, putting
			// it at the top. Without a combo the slots keep GetCombos order.
			if (currentCombo != null && combo.Id == currentCombo.Id)
			{
				comboSlot.transform.SetAsFirstSibling();
			}
		}
     
	}
	
	public void BackToInfo()
	{ 
        ChangeTab(Info);
	}

	public void PopulateWithCardInfo(RuntimeCard card)
	{
		// Ability panel children and any card view under CardPosition are destroyed before
		// loading, so the new card does not stack on the old one.
		foreach (Transform child in AbilitiesPanel.transform)
		{
			Destroy(child.gameObject);
		}
		foreach (CardView child in CardPosition.GetComponentsInChildren<CardView>())
		{
			Destroy(child.gameObject);
		}

		// Info is shown first. LoadCardInfo, called with no combo, then selects the index-0 tab.
		BackToInfo();
		LoadCardInfo(card);
	}
	
	public void OnUpgradeButtonClick()
	{
		Upgrade.PopulateWithInfo(card);
	}
	
	public void OnMergeButtonClick()
	{
		Merge.PopulateWithCardInfo(cardView);
	}
	
	public void ChangeTab(GameObject tab)
	{
		// With no tab recorded yet, Info is assumed to be showing and gets hidden. Passing the
		// current tab leaves it shown, because it is hidden and then shown again.
		if (CurrentTab == null)
		{
			CurrentTab = Info;
		}
		CurrentTab.SetActive(false);
		tab.SetActive(true);
        CurrentTab = tab;
	}
}
