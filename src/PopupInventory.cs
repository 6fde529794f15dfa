/*
 * Builds an inventory grid of item icons and a larger preview of the icon clicked last.
 * PopulateWithInfo first calls CheckAllTypesOfItems to collect the player's visible resources with
 * a positive Amount into _inventoryItems. It then calls PrepareSlots to create empty slot objects
 * under Content, and places one icon in each slot by index. The click handlers share _iconUis,
 * which they use to move the highlight. They also share PreviewTransform, whose old preview icons
 * are destroyed before a new one is made.
 */
using CCGKit;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupInventory : Popup
{
    public GameObject SlotPrefab;
    public GameObject ItemPrefab;
    public Transform Content;
    public Button UseButton;
    public Transform PreviewTransform;

    /// <summary>
    /// Slot transforms in creation order; item i goes into Slots[i], so there must be at least as
    /// many slots as items.
    /// </summary>
    private List<Transform> Slots = new List<Transform>();

    private List<RuntimeResource> _inventoryItems = new List<RuntimeResource>();

    private List<RewardIconUI> _iconUis = new List<RewardIconUI>();

    public void PopulateWithInfo()
    {
        CheckAllTypesOfItems();
        PrepareSlots();
        // Relies on PrepareSlots having run after CheckAllTypesOfItems, so Slots.Count covers
        // _inventoryItems.Count.
        for (int i = 0; i < _inventoryItems.Count; i++)
        {
            // Captured by the click handler below so each button previews its own item.
            var currentItem = _inventoryItems[i];
            GameObject item = Instantiate(ItemPrefab);
            item.transform.SetParent(Slots[i], false);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            var itemInst = item.GetComponent<RewardIconUI>();
            itemInst.PopulateWithInfo(currentItem);
            _iconUis.Add(itemInst);
            item.GetComponent<Button>().onClick.RemoveAllListeners();
            item.GetComponent<Button>().onClick.AddListener(() => {
                // Clicking the icon that is already selected does nothing, so the preview is not
                // rebuilt.
                if (itemInst.isSelected)
                {
                    return;
                }
                foreach (var icon in _iconUis.FindAll(x => x.isSelected))
                {
                    icon.SetHighlightingEnabled(false);
                }
                itemInst.SetHighlightingEnabled(true);
                // Removes any earlier preview before the new one is made.
                foreach (var previevObj in PreviewTransform.GetComponentsInChildren<RewardIconUI>()) {
                    Destroy(previevObj.gameObject);
                }
                GameObject previevDataObj = Instantiate(ItemPrefab);
                previevDataObj.transform.SetParent(PreviewTransform, false);
                previevDataObj.transform.localPosition = Vector3.zero;
                // The preview copy is shown at 1.5 times the size of a slot icon.
                previevDataObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                var preview = previevDataObj.GetComponent<RewardIconUI>();
                preview.PopulateWithInfo(currentItem);
            });
        }
    }

    public void CheckAllTypesOfItems()
    {
        var itemsList = new List<RuntimeResource>();
        itemsList.AddRange(Player.Instance.namedResources.Values);
        // Skips hidden resources and any whose Amount base value is zero or less; matches are
        // appended to what the list already holds.
        _inventoryItems.AddRange(itemsList.FindAll(x => !x.Hidden && x.namedStats["Amount"].baseValue > 0));
    }

    public void PrepareSlots()
    {
        // Rows of four: 7 items gives ceil(1.75) = 2 rows, and 23 items gives ceil(5.75) = 6 rows.
        var linesNeeded = Mathf.CeilToInt(_inventoryItems.Count / 4f);
        // Fewer than five rows still get a full 5 by 4 grid of 20 slots; otherwise exactly
        // linesNeeded * 4 slots are made, for example 24 for 23 items.
        if (linesNeeded < 5)
        {
            Debug.Log($"Slots Count = {Slots.Count} and linesNeded ={linesNeeded}");
            for (int i = 0; i < 5 * 4; i++)
            {
                GameObject slot = Instantiate(SlotPrefab);
                slot.transform.SetParent(Content, false);
                Slots.Add(slot.transform);
            }
        } else
        {
            for (int i = 0; i < linesNeeded * 4; i++)
            {
                GameObject slot = Instantiate(SlotPrefab);
                slot.transform.SetParent(Content, false);
                Slots.Add(slot.transform);
            }
        }
        Debug.Log(" ITEMS COUNT _inventoryItems" + _inventoryItems.Count);
    }



    private void Start()
    {
    }

    private void Update()
    {

    }
}
