/*
 * Fills a scroll view with full card views for a list of reserve cards. LoadReservCards clears the
 * old children, opens a loading popup and starts the LoadCards coroutine. LoadCards creates the
 * cards one at a time and, when done, closes the popup through its callback. Enabling the object
 * loads the player's reserve unless tutorMode is set, and disabling it destroys the created cards.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CCGKit;

public class ReserveUI : MonoBehaviour
{
    List<RuntimeCard> _runtimeCards = new List<RuntimeCard>();
    public GameObject CardPrefab;
    public GameObject CardsScrollView;
    public bool tutorMode;

    IEnumerator LoadCards(System.Action<bool> isDone)
    {

        foreach (var card in _runtimeCards)
        {
            var newCardObject = Instantiate(CardPrefab, CardsScrollView.transform, false);
            CardFull_UI newCardInfo = newCardObject.GetComponent<CardFull_UI>();
            newCardInfo.PopulateWithInfo(card);
            newCardObject.transform.localScale = Vector3.one;

            // Uses the card view's own button when assigned, otherwise adds one. Clearing
            // listeners first drops any the prefab already had, so a click opens one info popup
            // for that card.
            var button = newCardInfo.button ? newCardInfo.button : newCardObject.AddComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                CCGKit.GameController.Instance.scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup =>
                {
                    popup.PopulateWithCardInfo(card);
                },true);
            });


            // Yielding after each card spreads instantiation across frames so the loading popup
            // keeps rendering.
            yield return new WaitForSeconds(0.001f);
        }

        yield return null;

        isDone(true);
    }

    public void LoadReservCards(List<RuntimeCard> Cards, System.Action<bool> afterLoadAction = null)
    {
        _runtimeCards = Cards;

        
        // Unity destroys the old children at the end of the frame. The new cards are added later,
        // inside the popup callback.
        foreach (Transform card in CardsScrollView.transform)
        {
            Destroy(card.gameObject);
        }

        CCGKit.GameController.Instance.scene.OpenPopup<PopupLoading>("PopupLoading", popupLoading =>
        {
            
            popupLoading.text.text = "Loading armies and reserve...";
            StartCoroutine(LoadCards((bool b) =>
            {
                popupLoading.Close();

                if (afterLoadAction != null)
                {
                    afterLoadAction(true);
                }
            }));

        },true);
    }

    private void OnEnable()
    {
        Debug.Log("Start");
        if (tutorMode == false)
            LoadReservCards(Player.Instance.cardsInReserv);
    }

    void OnDisable()
    {
        foreach (Transform card in CardsScrollView.transform)
        {
            Destroy(card.gameObject);
        }
    }
}
