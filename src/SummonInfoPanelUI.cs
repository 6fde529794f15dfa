/*
 * Detail panel for one summon type: PopulateWithInfo fills the texts, adds one reward icon per
 * recruitment type, starts a looping card preview and sets up to two price buttons. Each price
 * button is clickable only when the player holds enough of that resource. The preview loop is kept
 * in the sequence field. OnDisable kills that loop and clears the icons, and OnEnable resets the
 * preview card's rotation, so each opening starts from a neutral pose. The close button only
 * deactivates the object, and that is what triggers this cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using CCGKit;
using TMPro;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class SummonInfoPanelUI : MonoBehaviour
{
    public GameObject RewardPrefab;
    public GameObject CardPrefab;
    public Transform CardsContent;
    public Transform StarsContent;
    public GameObject Star;
    public Button BuyForItemOneButton;
    public Button BuyForItemTwoButton;
    public IndicatingBar ItemOneIndicator;
    public IndicatingBar ItemTwoIndicator;

    public TextMeshProUGUI Name;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI CardsCountText;
    public SummoneScene scene;
    public Button CloseButton;
    Sequence sequence;
    [HideInInspector] public RuntimeSummon Summon;
    void OnEnable()
    {
        // OnDisable can kill the preview loop in the middle of a turn, so the card's rotation is
        // zeroed before a new loop flips it again.
        CardPrefab.transform.rotation = Quaternion.Euler(Vector3.zero);
        // Listeners are cleared first so that enabling the panel again and again does not stack
        // duplicate close handlers.
        CloseButton.onClick.RemoveAllListeners();
        CloseButton.onClick.AddListener(() =>
        {
           gameObject.SetActive(false);
        });
    }
    public void PopulateWithInfo(RuntimeSummon summon)
    {
        ClearPanel();
        Summon = summon;
        Name.text = summon.Name;
        Description.text = Summon.BigDescription;
        CardsCountText.text = "x" + Summon.CardCount;

        foreach(var card in Summon.RecrtuitmentTypes)
        {
            var rewardObj = Instantiate(RewardPrefab, CardsContent, false);
            var reward = rewardObj.GetComponent<RewardIconUI>();
            reward.PopulateWithInfo(card);
        }
        cardsPrewievAnimation(Summon.RecrtuitmentTypes);

        // Prices is indexed at 0 and 1, so it needs at least two entries. A null entry hides that
        // button and its indicator.
        bool firstButtonActive = summon.Prices[0] != null;
        if (firstButtonActive)
        {
            var ownedResource = Player.Instance.namedResources[summon.Prices[0].type];
            var priceBar = BuyForItemOneButton.GetComponent<IndicatingBar>();

            priceBar.PopulateWithCustomResourceInfo(summon.Prices[0]);
            ItemOneIndicator.PopulateWithCustomResourceInfo(ownedResource);
            // The player can pay when the owned Amount is at least the price Amount. Owning 300
            // against a price of 250 leaves the button clickable with white text; owning 200
            // disables it and turns both texts red.
            var canPay = ownedResource.namedStats["Amount"].effectiveValue >= summon.Prices[0].namedStats["Amount"].effectiveValue;
            BuyForItemOneButton.interactable = canPay;
            if (!canPay)
            {
                priceBar.ProgressText.color = Color.red;
                ItemOneIndicator.ProgressText.color = Color.red;
            }
            else
            {
                 priceBar.ProgressText.color = Color.white;
                ItemOneIndicator.ProgressText.color = Color.white;
            }
        }
        // Visibility is set after filling. SummoneScene checks the button's isActiveAndEnabled
        // right after this method to decide whether to wire a purchase handler.
        ItemOneIndicator.gameObject.SetActive(firstButtonActive);
        BuyForItemOneButton.gameObject.SetActive(firstButtonActive);

        bool secondButtonActive = summon.Prices[1] != null;
        if (secondButtonActive)
        {
            var ownedResource = Player.Instance.namedResources[summon.Prices[1].type];
            var priceBar = BuyForItemTwoButton.GetComponent<IndicatingBar>();

            priceBar.PopulateWithCustomResourceInfo(summon.Prices[1]);
            ItemTwoIndicator.PopulateWithCustomResourceInfo(ownedResource);
            var canPay = ownedResource.namedStats["Amount"].effectiveValue >= summon.Prices[1].namedStats["Amount"].effectiveValue;
            BuyForItemTwoButton.interactable = canPay;
            if (!canPay)
            {
                priceBar.ProgressText.color = Color.red;
                ItemTwoIndicator.ProgressText.color = Color.red;
            }
            else
            {
                priceBar.ProgressText.color = Color.white;
                ItemTwoIndicator.ProgressText.color = Color.white;
            }
        }
        ItemTwoIndicator.gameObject.SetActive(secondButtonActive);
        BuyForItemTwoButton.gameObject.SetActive(secondButtonActive);

    }
    /// <summary>
    /// Converts each recruitment resource to a RuntimeCard and shows a random one. Random.Range
    /// with ints excludes the upper bound, so indices run from 0 to Count-1, and an empty list
    /// makes the indexing throw.
    /// </summary>
    private void cardsPrewievAnimation(List<RuntimeResource> cards)
    {
        List<RuntimeCard> previewCards = new List<RuntimeCard>();
        foreach (RuntimeResource card in cards)
        {
            previewCards.Add(new RuntimeCard(card));
        }
        RuntimeCard shownCard = previewCards[UnityEngine.Random.Range(0, cards.Count)];
        var cardview = CardPrefab.GetComponent<CardView>();
        cardview.PopulateWithInfo(shownCard);
        var rot = CardPrefab.transform.rotation.eulerAngles;
        // Adding 180 degrees on Y turns the card around before the swing starts.
        rot = new Vector3(rot.x, rot.y + 180f, rot.z);
        Vector3 backDir = new Vector3(0, -10f, 2f);
        CardPrefab.transform.rotation = Quaternion.Euler(rot);
        sequence = DOTween.Sequence();
        // One loop lasts 7 seconds: a 1 s tilt to (0,-10,2), 2.5 s to the mirrored tilt, 2.5 s
        // back, then 1 s to the negated starting angles.
        sequence.Append(CardPrefab.transform.DORotateQuaternion(Quaternion.Euler(backDir), 1f));
        sequence.Append(CardPrefab.transform.DORotateQuaternion(Quaternion.Euler(-backDir), 2.5f));
        sequence.Append(CardPrefab.transform.DORotateQuaternion(Quaternion.Euler(backDir), 2.5f));
        sequence.Append(CardPrefab.transform.DORotateQuaternion(Quaternion.Euler(-rot), 1f));
        // At the end of each loop a new random card is shown, which may be the same card again.
        sequence.AppendCallback(() =>
        {
            shownCard = previewCards[UnityEngine.Random.Range(0, cards.Count)];
            cardview.PopulateWithInfo(shownCard);
        });
        // A value of -1 loops forever; the Kill in OnDisable is what stops it.
        sequence.SetLoops(-1);
        sequence.Play();
    }
    public void ClearPanel()
    {
        foreach(Transform child in CardsContent)
        {
            Destroy(child.gameObject);
        }
    }
    private void OnDisable()
    {
        ClearPanel();
        // Killing the sequence keeps the endless loop from running while the panel is hidden.
        sequence.Kill();
    }
    // Start is called before the first frame update
    void Start()
    {

    }
}
