/*
 * Shows a single card: LoadCardInfo builds a CardView from CardPrefab, fills it from the given
 * card, stores it in CardGO and centres it under CardPosition.
 */
using CCGKit;
using Priririo_Main.Scripts.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupFindCard : Popup
{
    public TextMeshProUGUI text;
    public GameObject button;
    public GameObject CardPrefab;

    public RuntimeCard card;
    public Transform CardPosition;
    public CardView CardGO;

    /// <summary>
    /// The parameter hides the card field, which this method leaves unchanged.
    /// </summary>
    public void LoadCardInfo(RuntimeCard card)
    {
        GameObject obj = Instantiate(CardPrefab);
        CardView view = obj.GetComponent<CardView>();
        view.PopulateWithInfo(card);
        CardGO = view;
        // This SetParent keeps world position, so local position and scale are reset afterwards to
        // centre the card at unit scale.
        view.transform.SetParent(CardPosition.transform);
        view.transform.localPosition = Vector3.zero;
        view.transform.localScale = Vector3.one;
    }
}
