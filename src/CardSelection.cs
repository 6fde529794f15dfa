/*
 * Sets up the hero choice screen. It shows a hint that is typed out letter by letter, and puts one
 * card under each card place for every ID in ShowCardIDs. Each card is filled from the player's
 * config, and the cards grow from CardStartScale to normal one after another. Each card is handed
 * to the CardBlock on its place, and the CardBlocks use this object's scales, durations and
 * CardChoosingClick event.
 */
using System.Collections.Generic;
using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class CardSelection : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject CardPrefab;
    [Space]
    public List<GameObject> CardPlaces;
    [Space]
    public GameObject SifBlock;
    public TMPro.TextMeshProUGUI SifText;
    [Space]
    public List<int> ShowCardIDs; //для теста в инспекторе
    public List<GameObject> Cards; //то что создаётся после SetCardIDs
    
    [Space]
    public float EnteringDuration;
    public float ZoomDuration;
    
    [Space]
    public Vector3 CardStartScale;
    public Vector3 CardNormalScale;
    public Vector3 CardZoomScale;
    
    
    [HideInInspector]
    public UnityEvent CardChoosingClick;

    void Start()
    {
        SifBlock.SetActive(true);
        // The typing lasts as long as the whole entrance; e.g. 3 cards at 0.5 s take 1.5 s.
        SifText.DOText("Choose a hero for your journey", EnteringDuration * ShowCardIDs.Count);
        Sequence entrance = DOTween.Sequence();

        // CardPlaces needs at least as many entries as ShowCardIDs, and Cards must start empty,
        // since each new card is read back at index i.
        for (int i = 0; i < ShowCardIDs.Count; i++)
        {
            Cards.Add(Instantiate(CardPrefab, CardPlaces[i].GetComponent<Transform>(), false));
            CardPlaces[i].GetComponent<CardBlock>().ShowingCard = Cards[i];
            CardType cardType =
                Player.Instance.config.cardTypes.Find(type => type.CardTypeId == ShowCardIDs[i]);
            // If no card type has this ID, the card keeps the prefab's content but still animates.
            if (cardType != null)
            {
                RuntimeCard rCard = new RuntimeCard(cardType);
                Cards[i].GetComponent<CardView>().PopulateWithInfo(rCard);
            }
            entrance.Append(Cards[i].GetComponent<Transform>().DOScale(CardNormalScale, EnteringDuration));
            Cards[i].GetComponent<CardView>().SetBasePreview(false);
            // The scale is set after the tween is appended; DOTween reads a tween's start value
            // when that tween first runs, so each card still grows from CardStartScale.
            Cards[i].GetComponent<Transform>().localScale = CardStartScale;//scale cards
        }
        entrance.Play();
    }
    
}
