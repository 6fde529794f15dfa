/*
 * Lets the player turn copies of one card type into resources. It shows the card with an
 * adjustable counter, lists the per-card disenchant rewards, and keeps their displayed amounts
 * scaled to the chosen count. OK sends the card type and count to the server; on success the popup
 * closes and the card's stored amount drops by the count sent. The counter subscription made in
 * PopulateWithInfo is removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using CCGKit;
using CCGKit.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupDisenchant : Popup
{
    public ItemWithCounter Item;
    public Button OkButton;

    public Transform Content;
    public GameObject RewardPrefb;

    public Button CloseButton;
    public List<RuntimeResource> Rewards = new List<RuntimeResource>();
    
    public Action<int,int> RewardsUpdateDelegate;

    public void PopulateWithInfo(RuntimeResource resource, Action<bool> additionalInstructions = null)
    {
        Item.PopulateData(resource);

        // Rewards come from the card type's DisenchantResources entry under key "1". Each is
        // wrapped in a RuntimeResource and kept in Rewards so later count changes can rescale it.
        foreach (ResourceData res in resource.cardType.DisenchantResources["1"])
        {
            RewardIconUI instance = Instantiate(RewardPrefb, Content, false).GetComponent<RewardIconUI>();
            RuntimeResource currentRes = new RuntimeResource(res);
            
            instance.PopulateWithInfo(currentRes);
            Rewards.Add(currentRes);
        }
        
        // On every counter change, each reward's Amount modifiers are cleared and a single
        // modifier of baseValue × (count − 1) is added, so modifiers never stack. For example, a
        // base of 10 with count 3 gives a modifier of 20, and count 1 gives 0.
        RewardsUpdateDelegate = (oldValue, newValue) =>
        {
            foreach (var re in Rewards)
            {
                re.namedStats["Amount"].modifiers.Clear();
                    
                Modifier mod = new Modifier(re.namedStats["Amount"].baseValue * (Item.currentAmount.effectiveValue - 1) , 0);
                
                re.namedStats["Amount"].AddModifier(mod);
            }
        };
            
        // The delegate is kept in a field so OnDestroy can unsubscribe this exact instance.
        Item.currentAmount.onValueChanged+=RewardsUpdateDelegate;
        
        CloseButton.onClick.AddListener(Close);
		OkButton.onClick.RemoveAllListeners();
        OkButton.onClick.AddListener(() =>
        {
            DisenchantData request = new DisenchantData();
            request.cardType = resource.cardType.CardTypeId;
            request.cardCount = Item.currentAmount.effectiveValue;
            IOManager.Instance.SendNewRequest<EmptyResponse>("/api/DisenchantCard", request,
                (EmptyResponse response) => {
                    // The caller is told whether the server accepted, before the success check.
                    additionalInstructions?.Invoke(bool.Parse(response.Success));
                    
                    if(!bool.Parse(response.Success))
                        return;
                    
                    Close();

                    // The amount removed is request.cardCount, which was fixed when OK was
                    // pressed. Clearing the modifiers drops any leftover scaling on the card's
                    // Amount.
                    resource.namedStats["Amount"].baseValue -= request.cardCount;
                    resource.namedStats["Amount"].modifiers.Clear();
                });
        });
    }
    
    private void Start()
    {
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the counter from calling into the rewards of a destroyed popup.
        if(Item.currentAmount != null)
            Item.currentAmount.onValueChanged -= RewardsUpdateDelegate;
    }
}
