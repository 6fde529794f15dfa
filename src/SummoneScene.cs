/*
 * Runs the summon screen. Start hides the summon panel, fetches recruitment types from the server,
 * adds any that the player config lacks and builds one slot per type. Clicking a slot fills the
 * info panel and binds its buy buttons to DoSummon, passing the resource each button charges.
 * DoSummon switches to the effects view, requests the recruitment and flies each returned card,
 * face down, to a position. SummonedCards records whether each card has been revealed; the Collect
 * button reads it to reveal all cards first and then remove them.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using CCGKit;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
public class SummoneScene : BaseScene
{
    /// <summary>
    /// Targets for summoned cards; their count also caps how many cards are shown.
    /// </summary>
    public List<Transform> cardPositions;
    public GameObject CardPrefab;
    public GameObject SummonSlotPrefab;
    public Button CollectButton;
    public Transform SummonsContent;
    public Button HomeButton;
    public SummonInfoPanelUI InfoPanel;
    /// <summary>
    /// Rebuilt by each DoSummon. A card's value stays false until that card is turned face up.
    /// </summary>
    Dictionary<CardView, bool> SummonedCards;
    List<RewardIconUI> ContentCards;
    public Transform SummonsFullPanel;
    public Transform CardStartPosition;
    public Image Background;
    public List<ParticleSystem> Effects;
    // Start is called before the first frame update
    void Start()
    {
        HomeButton.onClick.RemoveAllListeners();
        HomeButton.onClick.AddListener(() =>
        {
            Debug.Log("Ckick");
            OpenPopup<PopupLoading>("PopupLoading", popup =>
            {
                popup.text.text = "Going to town...";
                LoadSceneAsync("City", UnityEngine.SceneManagement.LoadSceneMode.Single, call =>
           {
            popup.Close();
           });
            }, true);
        });

        // A zero duration hides the panel at once. PopulateSummonsList fades it back in when there
        // is at least one summon.
        SummonsFullPanel.GetComponent<CanvasGroup>().DOFade(0, 0f);
        IOManager.Instance.SendNewRequest<SummonTypes>("/api/ShowRecruitments", new SimpleData(), response =>
        {
            // Success arrives as a string, and bool.Parse throws on anything other than true or
            // false (case is ignored).
            if(!bool.Parse(response.Success))
                return;

            foreach(SummonData type in response.Recruitments)
            {
                // Types already in the config, matched by RecruitmentType, are skipped, so
                // reloading the scene adds no duplicates.
                if(Player.Instance.config.summonTypes.Find(x => x.RecruitmentType == type.RecruitmentType) == null)
                    Player.Instance.config.summonTypes.Add(new RuntimeSummon(type));
            }
            PopulateSummonsList();
        });
    }

    public void PopulateSummonsList()
    {
        // Slots are added to SummonsContent without removing existing ones, so each call appends a
        // full list.
        foreach(RuntimeSummon summon in Player.Instance.config.summonTypes)
        {
            SummonSlotUI slot = Instantiate(SummonSlotPrefab, SummonsContent).GetComponent<SummonSlotUI>();
            slot.PopulateWithInfo(summon);
            slot.GetComponent<Button>().onClick.AddListener(() =>
            {
                if(!InfoPanel.gameObject.active)
                    InfoPanel.gameObject.SetActive(true);
                // The panel is filled before the buttons are inspected, because PopulateWithInfo
                // shows or hides each buy button depending on whether its price exists.
                InfoPanel.PopulateWithInfo(summon);

                // Clearing listeners drops the handler bound for the previously selected summon. A
                // hidden button gets no new handler.
                InfoPanel.BuyForItemOneButton.onClick.RemoveAllListeners();
                var BuyForGemsButtonIndicator = InfoPanel.BuyForItemOneButton.GetComponent<IndicatingBar>();
                if (BuyForGemsButtonIndicator != null && InfoPanel.BuyForItemOneButton.isActiveAndEnabled)
                {
                    InfoPanel.BuyForItemOneButton.onClick.AddListener(() => 
                    {
                        DoSummon(summon, BuyForGemsButtonIndicator.SourceName);
                    });
                }

                InfoPanel.BuyForItemTwoButton.onClick.RemoveAllListeners();
                var BuyForSignsButtonIndicator = InfoPanel.BuyForItemTwoButton.GetComponent<IndicatingBar>();
                if (BuyForSignsButtonIndicator != null && InfoPanel.BuyForItemTwoButton.isActiveAndEnabled)
                {
                    InfoPanel.BuyForItemTwoButton.onClick.AddListener(() =>
                    {
                        DoSummon(summon, BuyForSignsButtonIndicator.SourceName);
                    });
                }
            });
        }
        if(Player.Instance.config.summonTypes.Count > 0)
        {
            SummonsFullPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        }
    }

    public void DoSummon(RuntimeSummon summon, string resourceType)
    {
        ActivateEffects(true);

        SummonedCards = new Dictionary<CardView, bool>();
        // The button becomes active further down, before the response arrives, but it stays
        // invisible at alpha 0 until a card's sequence fades it in.
        CollectButton.GetComponent<CanvasGroup>().DOFade(0, 0f);

        var request = new SummonRequest();
        request.RecruitmentType = summon.RecruitmentType;
        request.ItemType = resourceType;

        OpenPopup<PopupLoading>("PopupLoading", popup =>
        {
            popup.text.text = "Preparing best cards, witch we have for you now...";
            StartCoroutine(IOManager.Instance.SendRequest<SummonResponse>("/api/Recruitment", request, response =>
            {
                popup.Close();
                // On failure the effects view is turned off, returning to the regular UI with no
                // cards spawned.
                if(!bool.Parse(response.Success))
                {
                    ActivateEffects(false);
                    return;
                }

                // The loop is bounded by both lists: 10 returned cards and 8 positions show 8
                // cards. A card whose type is not in the config is skipped but still uses up its
                // position index.
                for (int i = 0; i < response.Cards.Count && i < cardPositions.Count; i++)
                {
                    CardType card = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == response.Cards[i].CardTypeID);
                    if (card != null)
                    {
                        var cardObj = Instantiate(CardPrefab, CardStartPosition, false);
                        // Each card starts tiny at the start position and turned 180 degrees on Y.
                        cardObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);
                        var cardView = cardObj.GetComponent<CardView>();

                        cardView.PopulateWithInfo(new RuntimeCard(card));
                        SummonedCards.Add(cardView, false);

                        var rot = cardObj.transform.rotation.eulerAngles;
                        rot = new Vector3(rot.x, rot.y + 180f, rot.z);
                        cardObj.transform.rotation = Quaternion.Euler(rot);

                        cardView._cardViewEvent.RemoveAllListeners();
                        cardView._cardViewEvent.AddListener((runtimeCard) =>
                        {
                            // rot * 0 is the zero vector, so a click turns the card to the
                            // identity rotation. Removing the listeners makes later clicks do
                            // nothing.
                            cardView.transform.DORotateQuaternion(Quaternion.Euler(rot * 0), 1f);
                            cardView._cardViewEvent.RemoveAllListeners();
                            cardView.SetBasePreview(true);
                            SummonedCards[cardView] = true;

                            // Once the last card is revealed, the button label changes from Open
                            // All to Collect.
                            if(!SummonedCards.ContainsValue(false))
                            {
                                CollectButton.GetComponentInChildren<TextMeshProUGUI>().text = "Collect";
                            }
                        });

                        Sequence sequence = DOTween.Sequence();
                        // Cards launch half a second apart, so card 3 waits 1.5 s. The spiral
                        // lasts Count/3 s and the scale to 0.4 takes Count/6 s, so with 6 cards
                        // the spiral runs 2 s and the scaling finishes after 1 s.
                        sequence.PrependInterval(i / 2f);
                        sequence.Append(cardObj.transform.DOSpiral(response.Cards.Count / 3f, new Vector3(0f, 0.15f, 0f), SpiralMode.Expand, 3f, 3f, 1f));
                        sequence.Join(cardObj.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), response.Cards.Count / 6f));

                        // Each card then moves to its position while growing to 0.6. Every card's
                        // sequence ends by fading the Collect button in.
                        sequence.Append(cardObj.transform.DOMove(cardPositions[i].transform.position, 0.5f));
                        sequence.Join(cardObj.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.5f));

                        sequence.Append(CollectButton.GetComponent<CanvasGroup>().DOFade(1, 0.5f));

                        sequence.Play();
                    }
                }
            }));
        }, true);
        // The response callback runs later, so until cards are added the click handler below sees
        // an empty dictionary and returns early.
        CollectButton.gameObject.SetActive(true);
        CollectButton.GetComponentInChildren<TextMeshProUGUI>().text = "Open All";
        CollectButton.onClick.RemoveAllListeners();
        CollectButton.onClick.AddListener(() =>
        {
            if(SummonedCards.Count <= 0)
                return;
            // The first press reveals every unrevealed card, as a click would. The next press,
            // with all cards revealed, kills their tweens, destroys them and restores the regular
            // UI.
            if(SummonedCards.ContainsValue(false))
            {
                var cards = new List<CardView>(SummonedCards.Keys);
                foreach(var card in cards)
                {
                    if(!SummonedCards[card])
                    {
                        card.transform.DORotateQuaternion(Quaternion.Euler(Vector3.zero), 1f);
                        SummonedCards[card] = true;
                        card._cardViewEvent.RemoveAllListeners();
                        card.SetBasePreview(true);
                    }
                }
                CollectButton.GetComponentInChildren<TextMeshProUGUI>().text = "Collect";
            }
            else
            {
                foreach(var card in SummonedCards.Keys)
                {
                    card.transform.DOKill();
                    Destroy(card.gameObject);
                }
                ActivateEffects(false);
                CollectButton.gameObject.SetActive(false);
            }
        });
    }
    public void ActivateEffects(bool enabled)
    {
        // The scene's canvas group is hidden while the effects play and shown again afterwards.
        GetCanvasGroup().gameObject.SetActive(!enabled);
        foreach(var effect in Effects)
        {
            effect.gameObject.SetActive(enabled);
        }
        if(enabled)
            Background.DOColor(new Color(0.24f, 0.25f, 0.30f), 1);
        else
        {
            Background.DOColor(Color.white, 1);
            // Turning the effects off refills the info panel from the highlighted slot, which
            // recomputes affordability from the player's current resources.
            foreach(var slot in SummonsContent.gameObject.GetComponentsInChildren<SummonSlotUI>().Where(x => x.isActive))
            {
                InfoPanel.PopulateWithInfo(slot.Summon);
            }
            SummonsContent.gameObject.GetComponentsInChildren<SummonSlotUI>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
