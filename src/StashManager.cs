/*
 * Lists the player's stash as clickable icons, one per resource in Player.Instance.cardsInStash,
 * built on enable and destroyed on disable. Clicking an icon shows a full card view under
 * CardPosition, highlights that icon and rebinds the sell and reserve buttons to its resource.
 * Moving to reserve asks for confirmation and sends one unit to the server. A player-state refresh
 * callback then moves the returned cards to the front of the reserve and lowers the stash amount.
 * Dropping an icon back removes its resource from the stash list and rebuilds the whole grid.
 */
using System;
using CCGKit;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StashManager : MonoBehaviour
{
    [HideInInspector] public BarracksScene scene;
    public GameObject CardPrefab;
    public GameObject CardIconPrefab;
    public GameObject CardPosition;
    public GameObject ItemWithCounterPrefab;
    public Button ButtonToReserve;
    public Button SellButton;
    public Transform ContentPanel;
    public IndicatingBar Money;
    public TextMeshProUGUI buttonText;

    private void OnEnable()
    {
        Money.gameObject.SetActive(true);
        // Looked up on every enable, because the popups opened by OpenInfo and UpdateButtons all
        // go through this scene.
        scene = FindObjectOfType<BarracksScene>();
        LoadStashCards(Player.Instance.cardsInStash);
    }
    private void OnDisable()
    {
        Money.gameObject.SetActive(false);
        // LoadStashCards only adds icons, so clearing here keeps the next enable from showing each
        // resource twice.
        ClearStashContent();
    }
    /// <summary>
    /// Adds a full card view under CardPosition and places it at CardPosition's world position.
    /// Earlier views are not removed here, which is why PopulateWithCardInfo destroys them before
    /// calling this.
    /// </summary>
    public void LoadCardInfo(RuntimeCard card)
    {
        var cardUI = Instantiate(CardPrefab, CardPosition.transform, false);
        cardUI.transform.position = CardPosition.transform.position;
    
        var cardView = cardUI.GetComponent<CardFull_UI>();
        cardView.PopulateWithInfo(card);
        cardView.button.onClick.RemoveAllListeners();
        cardView.button.onClick.AddListener(delegate { OpenInfo(cardView.card); });
    }

    private void OpenInfo(RuntimeCard card)
    {
        // Skips opening when an info popup already exists in the scene, so repeated clicks do not
        // stack popups.
        if (FindObjectOfType<PopupFullCardInfo>() == null)
        {
            scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup =>
            {
                popup.LoadCardInfo(card, null);
            }, true);
        }
    }

    /// <summary>
    /// Adds one icon per resource without clearing the panel first; the rebuilds in this class
    /// clear it before calling. Each lambda captures its own foreach variable, so every icon acts
    /// on its own resource.
    /// </summary>
    public void LoadStashCards(List<RuntimeResource> stashCards)
    {
        foreach (var card in stashCards)
        {
            {
                GameObject cardIcon = Instantiate(CardIconPrefab, ContentPanel, false);
                RewardIconUI rewardIconUi = cardIcon.GetComponent<RewardIconUI>();
                rewardIconUi.PopulateWithInfo(card);
                cardIcon.transform.localScale = Vector3.one;
                cardIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                cardIcon.GetComponent<Button>().onClick.AddListener(delegate
                {
                    PopulateWithCardInfo(new RuntimeCard(card));
                    SetSelected(cardIcon);
                    UpdateButtons(card);
                });
                // Rebuilds the whole grid after removing the resource, which also drops the shown
                // card, the highlight and both button bindings through ClearStashContent.
                rewardIconUi.DropedBack.AddListener(delegate
                {
                    Debug.Log("Card dropped BAck");
                    Player.Instance.cardsInStash.Remove(rewardIconUi.resource);
                    ClearStashContent();
                    LoadStashCards(Player.Instance.cardsInStash);

                });
            }
        } 
    }
    
    /// <summary>
    /// Replaces both buttons' listeners so they act only on the resource from the latest click.
    /// </summary>
    public void UpdateButtons(RuntimeResource resource)
    {
        SellButton.onClick.RemoveAllListeners();
        SellButton.onClick.AddListener(delegate
        {
            scene.OpenPopup<PopupDisenchant>("PopupDisenchant", popup =>
            {
                popup.PopulateWithInfo(resource, null);
            }, true);
        });
        
        ButtonToReserve.onClick.RemoveAllListeners();
        ButtonToReserve.onClick.AddListener(delegate
        {
            scene.OpenPopup<PopupUseItem>("PopupUseItem", popup =>
            {
                popup.PopulateWithCardInfo(resource, 
                    "Are you sure, that you want to move this card to reserve?", "");
                popup.UseButton.onClick.AddListener(delegate
                {
                    // Moves one unit per confirmation, and the popup is closed whatever the result
                    // reports.
                    SendMoveRequesToServer(resource, 1, result =>
                    {
                        popup.Close();
                    });
                });
                popup.buttonText.text = "Move It";
            }, true);
        });
    }
    
    /// <summary>
    /// Sends a sale of amount cards of one type as a single-entry list. The result callback runs
    /// when the answer arrives; only the exact text "true" counts as success, and anything else
    /// shows an error popup and reports false.
    /// </summary>
    public void SendSellRequesToServer(int cardTypeId, int amount, Action<bool> result)
    {
        //лепим запрос
        SellCardsFromStashData data = new SellCardsFromStashData();
        data.spendedCards = new List<SpendedCards>();

        SpendedCards spCard = new SpendedCards();
        spCard.cardTypeID = cardTypeId;
        spCard.count = amount;
        
        data.spendedCards.Add(spCard);

        StartCoroutine(IOManager.Instance.SendRequest<SellCardResponse>("SellFromStash.do", data, answer =>
        {
            if (answer.Success == "true")
            {
                result(true);
            }
            else
            {
                scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                {
                    popup.Message.text = "Something went wrong... Change cards in squad and try again." ;
                }, true);
                result(false);
                scene.ClosePopup();
            }
        }));
        
        Debug.Log("Result =" + result);
    }
    
    /// <summary>
    /// The request is sent from inside the loading popup's setup callback. On success, the moved
    /// cards and the stash amount are adjusted in the UpdatePlayerState callback, and result(true)
    /// sits outside that callback, so it does not wait on it.
    /// </summary>
    public void SendMoveRequesToServer(RuntimeResource resource, int amount, Action<bool> result)
    {
        //лепим запрос
        MoveToReservRequest data = new MoveToReservRequest();
        data.cardTypeID = resource.cardType.CardTypeId;
        data.count = amount;

        scene.OpenPopup<PopupLoading>("PopupLoading",popupLoad =>
        {
            IOManager.Instance.SendNewRequest<MoveToReaservCardResponse>("MoveFromStashToReserv.do", data, answer =>
            {
                if (answer.Success == "true")
                {
                    IOManager.Instance.UpdatePlayerState(ok =>
                    {
                        // Each moved card is pulled to the front of the reserve, and ind > 0 skips
                        // a card that is already first. Example: reserve A, B, C with moved ids B
                        // then C gives B, A, C, then C, B, A, so the last listed ends up first.
                        foreach (var card in answer.MovedCards)
                        {
                            RuntimeCard movedCard = Player.Instance.cardsInReserv.Find(x => x.Id == card);
                            if (movedCard != null)
                            {
                                int ind = Player.Instance.cardsInReserv.IndexOf(movedCard);
                                if (ind > 0)
                                {
                                    RuntimeCard cardForUp =  Player.Instance.cardsInReserv[ind];
                                    Player.Instance.cardsInReserv.RemoveAt(ind);
                                    Player.Instance.cardsInReserv.Insert(0,cardForUp);
                                }
                            }
                        }

                        // Lowers the stash count by the moved amount after clearing its modifiers,
                        // e.g. base 5 with amount 1 becomes 4.
                        resource.namedStats["Amount"].modifiers.Clear();
                        resource.namedStats["Amount"].baseValue -= amount;
                        resource.namedStats["Amount"].AddModifier(new Modifier(0,0));
                    });
                    
                    result(true);
                } 
                else
                {
                    scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                    {
                        popup.Message.text = "Something went wrong... Change cards in squad and try again." ;
                    }, true);
                    result(false);
                    scene.ClosePopup();
                }

                popupLoad.Close();
            });
        }, true);
        
        Debug.Log("Result =" + result);
    }

    /// <summary>
    /// Destroys every icon and shown card and unbinds both buttons, so they do nothing until
    /// another icon is clicked.
    /// </summary>
    public void ClearStashContent()
    {
        foreach (Transform t in ContentPanel.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in CardPosition.transform)
        {
            Destroy(t.gameObject);
        }
        
        ButtonToReserve.onClick.RemoveAllListeners();
        SellButton.onClick.RemoveAllListeners();
    }
    
    public void PopulateWithCardInfo(RuntimeCard card)
    {
        foreach (Transform t in CardPosition.transform)
        {
            Destroy(t.gameObject);
        }
        LoadCardInfo(card);
    }
    
    /// <summary>
    /// Turns off every highlighted icon in the panel, then highlights the given one, so the clicked
    /// icon is the one left marked.
    /// </summary>
    public void SetSelected(GameObject cardIcon)
    {
        var components = ContentPanel.transform.GetComponentsInChildren<RewardIconUI>();
        foreach (RewardIconUI iconUi in components)
        {
            if (iconUi.isSelected)
            {
                iconUi.SetHighlightingEnabled(false);
            }
        }

        cardIcon.GetComponent<RewardIconUI>().SetHighlightingEnabled(true);
    }
}
