/*
 * Drives the card upgrade screen. Opening it lists reserve cards, and clicking one shows it as the
 * big card through LoadCardInfo. The stash tab lists resource copies, which AddFeeder moves into
 * Slots as feeders. Adding, dropping back or recounting a feeder raises onFeedCanged, whose
 * listener reruns CalcCardImprovement. That method previews the new level, experience, attack and
 * health as stat modifiers and writes the price into Cost. SyncUpgradeWithServer sends the card
 * and the chosen feeder counts, then stores the returned values as base values and reloads the
 * stash. The plus and minus buttons and the Amount label are shared and are rebound to whichever
 * feeder is selected.
 */
using System;
using System.Collections.Generic;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UpgradeManager : MonoBehaviour
{
    
    /// <summary>
    /// Which list the scroll view holds. The free slot's button only switches to the stash while
    /// the reserve list is showing.
    /// </summary>
    public   enum tabState { Reserv,Stash}

    [HideInInspector]
    public BarracksScene scene;
    public List<BoxCollider2D> SpecialDropColliders;
    public GameObject CardPrefab;
    public GameObject CardIconPrefab;
    public GameObject stashCardPrefab;
    public GameObject CardPosition;
    public List<GameObject> Slots;
    public Image UpgradeButton;
    public TextMeshProUGUI Cost;
    public TextMeshProUGUI Amount;
    public GameObject PlusButton;
    public GameObject MinusButton;
    public GameObject CardsScrollView;
    public TextMeshProUGUI buttonText;
    /// <summary>
    /// Feeder icons in slot order. The icon at index i is parented under Slots[i], and AddFeeder
    /// keeps the count at or below Slots.Count.
    /// </summary>
    [HideInInspector] public List<GameObject> cardsFeeders = new List<GameObject>();
    public List<RuntimeResource> playerCardsResource = new List<RuntimeResource>();
    /// <summary>
    /// Refreshes the Amount label when the selected feeder's count stat changes. SetCounterDelegate
    /// rebuilds it on each selection.
    /// </summary>
    public Action<int, int> onCounterValueChanged;
    // The count stat onCounterValueChanged is hooked to, so it can be unhooked again.
    private Stat counterStat;
    public IndicatingBar Money;
    /// <summary>
    /// SetCounterDelegate replaces this, and SetSelectedFeeder invokes it right afterwards. It must
    /// therefore be assigned before any feeder is selected.
    /// </summary>
    public Action<GameObject> OnSelectedFeederChange;

    //Level-Exp
    
    public UnityEngine.Events.UnityEvent onFeedCanged;
    
    /// <summary>
    /// Experience table keyed by rarity and then by level, both as strings. Each row gives
    /// expToLevel and the attack and health multipliers applied when leaving that level.
    /// </summary>
    private ExpToLevel expToLevelDictionary;
    private int improvementCardCostModifier;
    
    /// <summary>
    /// Object For upgrate   
    /// </summary>
    private RuntimeCard upgradingCard;

    public tabState  currentTabState;

    /// <summary>
    /// Runs each time the screen opens. It empties the views, builds the reserve list, lays out the
    /// slots and reads the experience table from the player config.
    /// </summary>
    private void OnEnable()
    {
        // A fresh event drops the preview listeners that LoadCardInfo added during an earlier
        // visit.
        onFeedCanged = new UnityEngine.Events.UnityEvent();
        Debug.Log("Start");
        ClearTab();
        scene = FindObjectOfType<BarracksScene>();
        LoadReservCards(Player.Instance.cardsInReserv);
        UpdateSlotsState();
        expToLevelDictionary = Player.Instance.config.ExpToLevelDictionary;
        improvementCardCostModifier = Player.Instance.config.ImprovementCardCostModifier;
        Money.gameObject.SetActive(true);
        
    

    }


    //load Card,assigned action
    #region CardActions


    public void LoadCardInfo(RuntimeCard card)
    {
        // Makes the card the upgrade target, spawns its large view under CardPosition and wires a
        // tap on that view to the info popup.
        upgradingCard = card;
        GameObject bigCard = Instantiate(CardPrefab);
        CardView cardView = bigCard.GetComponent<CardView>();
        cardView.PopulateWithInfo(upgradingCard);
        cardView.transform.SetParent(CardPosition.transform, false);
        cardView.transform.localScale=new Vector3(86,86,1);
        cardView._cardViewEvent.AddListener((runtimeCard) => { OpenInfo(runtimeCard); });
        // The listener reads upgradingCard and cardsFeeders only when the event is raised, so it
        // always previews the current card against the current slots.
        onFeedCanged.AddListener(()=> {CalcCardImprovement(cardsFeeders);});

    }
    #endregion

    #region Feeders;
    public void OnUpgradeButoonClick()
    {
        // The callback is empty; success and failure are shown only through the popups that
        // SyncUpgradeWithServer opens.
        SyncUpgradeWithServer((result) => { });

    }

    //calc improvent, What gives level or exp
    private void CalcCardImprovement(List<GameObject> feeders)
    {
       // Computes a preview without changing any base value. Stat modifiers are reset, and feeders
       // are totalled into experience, granted levels and price. Experience is then spent level by
       // level, granted levels are applied after that, and the gains are stored as modifiers.
       int appendedExp = 0;
       int givenLevels = 0;
       int price = 0;

        //set zero card increse
        upgradingCard.namedStats["LEVEL"].modifiers.Clear();    
        upgradingCard.namedStats["LEVEL"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["EXPERIENCE"].modifiers.Clear();
        upgradingCard.namedStats["EXPERIENCE"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["ATTACK"].modifiers.Clear();
        upgradingCard.namedStats["ATTACK"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["HEALTH"].modifiers.Clear();
        upgradingCard.namedStats["HEALTH"].AddModifier(new Modifier(0));

        Debug.Log(" All Stats before  " + upgradingCard.namedStats["LEVEL"].effectiveValue + "  " + upgradingCard.namedStats["EXPERIENCE"].effectiveValue + "  " + upgradingCard.namedStats["ATTACK"].effectiveValue + "  " + upgradingCard.namedStats["HEALTH"].effectiveValue);



        //first calc all feeders

        //without modificator(increse)
        foreach (GameObject feeder in feeders)
        {

            // A feeder with a positive GiveLevel adds whole levels, equal to GiveLevel times its
            // count. Any other feeder adds its type's ExpCost times its count as experience, so
            // two copies with ExpCost 50 add 100.
            if (feeder.GetComponent<RewardIconUI>().resource.namedStats["GiveLevel"]?.baseValue>0) {

                givenLevels += feeder.GetComponent<RewardIconUI>().resource.namedStats["GiveLevel"].baseValue * feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue;
                }
            else {
                appendedExp += feeder.GetComponent<RewardIconUI>().resource.cardType.ExpCost * feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue;
                Debug.Log("Exp cost " + feeder.GetComponent<RewardIconUI>().resource.cardType.ExpCost);
            }

            // Every feeder adds to the price, whether it gives levels or experience. For example,
            // ExpCost 50 times count 2 times a Rarity value of 3 gives 300.
            price += feeder.GetComponent<RewardIconUI>().resource.cardType.ExpCost * feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue*upgradingCard.namedStats["Rarity"].effectiveValue;
        }

        

        // The card's stored experience is added to the feeder experience, so the levelling loop
        // below spends both together.
        appendedExp += upgradingCard.namedStats["EXPERIENCE"].baseValue;

        Debug.Log("Summ exp after + Exp = " + appendedExp);

        //Exp Needed to transform in level 
        int summExpNeededToCurrentLevelFull = 0;
        // Sums the rows from the current level up to and including maxValue, so the table needs a
        // row for each of those levels. The total is only logged.
        for (int i = upgradingCard.namedStats["LEVEL"].baseValue;i <= upgradingCard.namedStats["LEVEL"].maxValue; i++)
        {
            summExpNeededToCurrentLevelFull += expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][i.ToString()].expToLevel;

        }
        Debug.Log("Summ EXP Needed to full " + summExpNeededToCurrentLevelFull);



        Debug.Log("GivenLevels " + givenLevels);
        Debug.Log("Summ exp"+ appendedExp);

        int levelAppended = 0;
        int expLeft = 0;
        int attackAdded = 0;
        int healthAdded = 0;

        // Attack and health start from their base values. Each level passed multiplies them by
        // that level's row multiplier and rounds down; for example, attack 10 with modAttack 1.15
        // becomes 11.
        int attackInc = upgradingCard.namedStats["ATTACK"].baseValue;
        int healthInc = upgradingCard.namedStats["HEALTH"].baseValue;

        //LEVEL

        if (expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][upgradingCard.namedStats["LEVEL"].baseValue.ToString()].expToLevel > appendedExp + upgradingCard.namedStats["EXPERIENCE"].baseValue)
        {
            //if exp no reach to level up.
            expLeft = appendedExp - upgradingCard.namedStats["EXPERIENCE"].baseValue;
            

        }
        else {
            
            // Spends experience level by level, using the table row for the card's rarity and the
            // current level, up to the max level. For example, 250 exp against rows of 100 and 120
            // gives two levels with 30 left over.
            int loopCurentLvl = upgradingCard.namedStats["LEVEL"].baseValue;
            // Stops at maxValue even when experience remains; the unspent experience stays in
            // appendedExp.
            while (loopCurentLvl < upgradingCard.namedStats["LEVEL"].maxValue && appendedExp >= expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][loopCurentLvl.ToString()].expToLevel){
                var expToNextLevel = expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][loopCurentLvl.ToString()].expToLevel;
                
                // levelAppended counts levels gained from experience. The granted-level loop below
                // continues from the level where this loop stopped.
                levelAppended++;
                attackInc = Mathf.FloorToInt(attackInc * expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][loopCurentLvl.ToString()].modAttack);
                healthInc = Mathf.FloorToInt(healthInc * expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][loopCurentLvl.ToString()].modHealth);
                
                appendedExp -= expToNextLevel;
                Debug.Log("Summ exp after level =" + appendedExp);
                loopCurentLvl++;
            }
            // The leftover is stored as an offset from the card's base experience. For example,
            // base 30 with 40 left over gives 10, which brings the shown experience to 40.
            expLeft = appendedExp - upgradingCard.namedStats["EXPERIENCE"].baseValue;
        }


        // levelAppended has not yet been added to LEVEL here, so this compares the card's level
        // from before this preview.
        if (givenLevels>0 &&upgradingCard.namedStats["LEVEL"].effectiveValue < upgradingCard.namedStats["LEVEL"].maxValue) {
            Debug.Log("Card max level is "+upgradingCard.namedStats["LEVEL"].maxValue);

            // Starts at the level reached through experience and applies one table row for each
            // granted level, stopping at maxValue or when the granted levels run out. Example:
            // base 3, one level from experience, two granted levels and max 10 use rows 4 and 5,
            // ending at level 6.
            for (int i = upgradingCard.namedStats["LEVEL"].baseValue + levelAppended; i < upgradingCard.namedStats["LEVEL"].maxValue; i++)
            {
                
                //if not reach cap
                if (levelAppended <= upgradingCard.namedStats["LEVEL"].maxValue) {
                    
                    givenLevels -= 1;
                    levelAppended++;
                    attackInc = Mathf.FloorToInt(attackInc * expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][i.ToString()].modAttack);
                    healthInc = Mathf.FloorToInt(healthInc * expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][i.ToString()].modHealth);

                    Debug.Log(i);

                    if (givenLevels <= 0)
                    {
                        break;
                    }
                }
            }
        }

        //anyway setup exp on card becose all of ket exp will be replaced by level. (becose exp on card will be only extra after level)
        upgradingCard.namedStats["EXPERIENCE"].modifiers.Clear();
        upgradingCard.namedStats["EXPERIENCE"].AddModifier(new Modifier(expLeft));

        //level was setup early + curent level.
        upgradingCard.namedStats["LEVEL"].AddModifier(new Modifier(levelAppended));

        // Gains are stored as differences from the base values. Base plus modifier then equals the
        // previewed attack and health, while the base values stay as the server last sent them.
        attackAdded = attackInc - upgradingCard.namedStats["ATTACK"].baseValue;
        healthAdded = healthInc - upgradingCard.namedStats["HEALTH"].baseValue;

        upgradingCard.namedStats["ATTACK"].AddModifier(new Modifier(attackAdded));
        upgradingCard.namedStats["HEALTH"].AddModifier(new Modifier(healthAdded));


        Debug.Log(" All Stats After  " + upgradingCard.namedStats["LEVEL"].effectiveValue + "  " + upgradingCard.namedStats["EXPERIENCE"].effectiveValue + "  " + upgradingCard.namedStats["ATTACK"].effectiveValue + "  " + upgradingCard.namedStats["HEALTH"].effectiveValue);
        //FullPrice


        Cost.text = price.ToString();
    }


    /// <summary>
    /// Opens the card info popup only when none is already open, so repeated taps don't stack
    /// popups.
    /// </summary>
    private void OpenInfo(RuntimeCard card)
    {
        if (FindObjectOfType<PopupFullCardInfo>() == null)
        {
            scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", (popup) => {
                popup.LoadCardInfo(card);

            });
        }
    }

        #endregion

        #region LoadFeeders;



    /// <summary>
    /// Builds the stash tab. A click on a copy tries to move it into the next free slot as a
    /// feeder, then highlights it.
    /// </summary>
    public void LoadStashCards(List<RuntimeResource> stashCards)
    {
        // Sorts the passed list in place by rarity. When called from SwitchToStash, this reorders
        // the player's stash list itself.
        stashCards.Sort((RuntimeResource x, RuntimeResource x1) => { return x.cardType.Rarity.CompareTo(x1.cardType.Rarity); });
        foreach (RuntimeResource stashCard in stashCards) {



         
            GameObject cardIcon = Instantiate(stashCardPrefab);
            cardIcon.transform.SetParent(CardsScrollView.transform);
            cardIcon.GetComponent<RewardIconUI>().PopulateWithCardInfo(stashCard);
            cardIcon.transform.localScale = Vector3.one;

            // A Button is added when the prefab lacks one, and its runtime listeners are cleared,
            // so the only click handler registered here is the one below.
            Button btn = cardIcon.GetComponent<Button>(); 
            if (btn == null )
            {
                btn = cardIcon.AddComponent<Button>();
            }
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                AddFeeder(cardIcon);
                SetSelectedStashElement(cardIcon);
            });
            
            
        }
        currentTabState = tabState.Stash;
    }



    /// <summary>
    /// Builds the reserve tab. Icons can be dragged, and a click makes the card the upgrade target
    /// and highlights it.
    /// </summary>
    public void LoadReservCards(List<RuntimeCard> Cards)
    {
     
        foreach (var card in Cards)
        {

            
            GameObject cardIcon = Instantiate(CardIconPrefab);
            cardIcon.transform.SetParent(CardsScrollView.transform);
            cardIcon.GetComponent<CardIconUI>().PopulateWithInfo(card);
            cardIcon.GetComponent<CardIconUI>().AllowDragIt = true;
            cardIcon.transform.localScale = Vector3.one;



            Button btn = cardIcon.GetComponent<Button>();
            if (btn == null)
            {
                btn = cardIcon.AddComponent<Button>();
            }
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                PopulateWithCardInfo(card);
                SetSelectedReservElement(cardIcon);
                // Slots are laid out again after the big card changes, because the free slot opens
                // only while a big card is shown.
                UpdateSlotsState();
            });
        }
        currentTabState =tabState.Reserv;
    }
   
    public void SwitchToStash()
    {
        // The old icons are cleared first, so reserve and stash icons never share the scroll view.
        ClearScrollView();
        LoadStashCards(Player.Instance.cardsInStash);
    }


    /// <summary>
    /// Takes an icon as a feeder only while the card's level, including any previewed gain, is
    /// below max and a slot is free. Otherwise it logs, or shows a popup when the card is maxed.
    /// </summary>
    public void AddFeeder(GameObject feeder)
    {
        if (upgradingCard.namedStats["LEVEL"].effectiveValue < upgradingCard.namedStats["LEVEL"].maxValue)
        {
            if (cardsFeeders.Count < Slots.Count)
            {
                cardsFeeders.Add(feeder);
                UpdateSlotsState();


                feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].modifiers.Clear();
                // The modifier 1 minus the owned count makes the effective count exactly one,
                // whatever is owned. For example, owning 5 gives a modifier of -4.
                feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].AddModifier(new Modifier(1-feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].baseValue));

                SetSelectedFeeder(feeder);


                // Once the icon sits in a slot, a click on the selected feeder opens its info, and
                // a click on any other feeder only selects it.
                feeder.GetComponent<Button>().onClick.RemoveAllListeners();
                feeder.GetComponent<Button>().onClick.AddListener(() => {
                    if (feeder.GetComponent<RewardIconUI>().isSelected)
                    {

                        OpenInfo(new RuntimeCard(feeder.GetComponent<RewardIconUI>().resource));
                    }
                    else
                    {
                        SetSelectedFeeder(feeder);
                    }

                });
                //ard feeder in slot
                feeder.GetComponent<EventTrigger>().enabled = true;
                // When the feeder is dropped back, this listener returns it to the stash, lays out
                // the slots again and selects the last remaining feeder, if any.
                feeder.GetComponent<RewardIconUI>().DropOutContainer = CardsScrollView;
                feeder.GetComponent<RewardIconUI>().DropedBack.AddListener(() =>
                {
                    OnDropeBackFeeder(feeder);
                    UpdateSlotsState();
                    if (cardsFeeders.Count > 0)
                    {
                        SetSelectedFeeder(cardsFeeders[cardsFeeders.Count - 1]);
                    }

                   
                    
                });

                onFeedCanged.Invoke();

            }
            else
            {
                Debug.Log("Too Mutch Feeders");
            }
        }
        else
        {
                scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
                {


                    popup.Message.text = "This card is fully upgraded.";
                });

            Debug.Log("Card LVL is MAX");
        }
    }

    #endregion


    #region Feeders
    
    /// <summary>
    /// Undoes AddFeeder for one icon: it leaves the feeder list, its count modifier goes back to
    /// zero, its stash click behaviour returns and the preview reruns. Slot layout is left to the
    /// caller.
    /// </summary>
    public void OnDropeBackFeeder(GameObject feeder)
    {
        cardsFeeders.Remove(feeder);
        //necesery to remowe TRIGGER FEEDERS
        feeder.GetComponent<EventTrigger>().enabled =false;
        feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].modifiers.Clear();
        feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].AddModifier(new Modifier(0));

        //framgot Interactins and Add To the Stash
        feeder.GetComponent<Button>().onClick.RemoveAllListeners();
        feeder.GetComponent<Button>().onClick.AddListener(() =>
        {
            AddFeeder(feeder);
            SetSelectedStashElement(feeder);
        });
        onFeedCanged.Invoke();
      
    }
    #endregion


    /// <summary>
    /// Destroys the list icons, slotted feeders and the big card view, giving the copies back their
    /// owned counts and the card its own values. Slots are laid out again afterwards so none stays
    /// active.
    /// </summary>
    public void ClearTab()
    {
        ClearScrollView();
        // The handler is unhooked first, so it no longer writes to the label after the feeder icon
        // is destroyed.
        if (counterStat != null)
            counterStat.onValueChanged -= onCounterValueChanged;
        foreach (var feeder in cardsFeeders)
        {
            // Resetting the count modifier before destroying the icon gives the shared resource
            // back its owned count.
            feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].modifiers.Clear();
            feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].AddModifier(new Modifier(0));
            Destroy(feeder.gameObject);
        }
        cardsFeeders.Clear();
        // With no feeders the preview works out to no change.
        if (upgradingCard != null)
            CalcCardImprovement(cardsFeeders);
        foreach (Transform child in CardPosition.transform)
        {
            Destroy(child.gameObject);
        }
        UpdateSlotsState();
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so the removed icons still count as
    /// children until then.
    /// </summary>
    public void ClearScrollView()
    {
        foreach (Transform child in CardsScrollView.transform)
        {
            Destroy(child.gameObject);
        }

    }

    /// <summary>
    /// The old big card is destroyed before LoadCardInfo parents the new one, so only one card view
    /// remains after this frame.
    /// </summary>
    public void PopulateWithCardInfo(RuntimeCard card)
    {

        foreach (Transform child in CardPosition.transform)
        {
            
            Destroy(child.gameObject);

        }
        LoadCardInfo(card);
    }


    /// <summary>
    /// Unhighlights any other selected feeder, then binds the shared counter to this icon and
    /// highlights it. The order matters, because SetCounterDelegate installs the
    /// OnSelectedFeederChange that is invoked last.
    /// </summary>
    public void SetSelectedFeeder(GameObject cardIcon)
    {
        foreach (GameObject feederIcon in cardsFeeders)
        {
            
            if (feederIcon.GetComponent<RewardIconUI>().isSelected && feederIcon != cardIcon)
            {
                feederIcon.GetComponent<RewardIconUI>().SetHighlightingEnabled(false);
                
                feederIcon.GetComponent<RewardIconUI>().isSelected = false;
            }
        }



        SetCounterDelegate(cardIcon, Amount, true);
        cardIcon.GetComponent<RewardIconUI>().SetHighlightingEnabled(true);

        OnSelectedFeederChange(cardIcon);
        
    }

    /// <summary>
    /// Binds the shared plus and minus buttons and the amount label to one feeder. Old listeners
    /// are removed first so the buttons and the label never follow a previously selected feeder.
    /// </summary>
    public void SetCounterDelegate(GameObject cardIcon,TextMeshProUGUI textField,bool enabled)
    {
        if (counterStat != null)
            counterStat.onValueChanged -= onCounterValueChanged;


        int effectiveCount = cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue;
        int baseCount = cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].baseValue;
        // The old button listeners are removed even when enabled is false, so the buttons then do
        // nothing.
        PlusButton.GetComponent<Button>().onClick.RemoveAllListeners();
        MinusButton.GetComponent<Button>().onClick.RemoveAllListeners();
        if (enabled)
        {

             // Button binding is deferred into OnSelectedFeederChange, which SetSelectedFeeder
             // calls once per selection.
             OnSelectedFeederChange = delegate (GameObject newOne)
            {
                 textField.text = cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue + "/" + cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].baseValue;

                PlusButton.GetComponent<Button>().onClick.AddListener(() => { 
                     // Plus raises the count by one, up to the owned count, and only while the
                     // card's level, including the previewed gain, is below max. Plus therefore
                     // stops once the preview reaches the max level. Each change reruns the
                     // preview.
                     if (cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue < cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].baseValue && upgradingCard.namedStats["LEVEL"].effectiveValue < upgradingCard.namedStats["LEVEL"].maxValue)
                        {
                            cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].AddModifier(new Modifier(1));
                            onFeedCanged.Invoke();
                        }
                    });
                MinusButton.GetComponent<Button>().onClick.AddListener(() => {
                    // Minus lowers the count by one, but never below zero.
                    if (cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue > 0)
                    {
                        cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].AddModifier(new Modifier(-1)); onFeedCanged.Invoke();
                    }
                });

                
            };
            onCounterValueChanged = delegate (int oldValue, int newValue)
            {
                // A new value of zero leaves the label showing its previous text.
                if (newValue != 0)
                {
                    textField.text = cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue + "/" + cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"].baseValue;

                }
                
            };
            // The stat is remembered so that the next selection, or ClearTab, can unhook this
            // handler.
            counterStat = cardIcon.GetComponent<RewardIconUI>().resource.namedStats["Amount"];
            counterStat.onValueChanged +=onCounterValueChanged; 
        }
        else
        {
            OnSelectedFeederChange = delegate (GameObject newOne) { };
        }
    }

    /// <summary>
    /// Posts the card Id with each feeder's type id and chosen count while a loading popup is
    /// shown. On success the returned stats become base values, all modifiers are reset, the
    /// feeders are destroyed and the stash is fetched again. On failure a message popup appears.
    /// Both branches report to result and close the popup.
    /// </summary>
    public void SyncUpgradeWithServer(Action<bool> result)
    {
        ImproveCardData data = new ImproveCardData();

        data.spendedCards = new List<SpendedCards>();

        
        data.improvedCardID = upgradingCard.Id;


        foreach (GameObject feeder in cardsFeeders)
        {
           
            SpendedCards spendedCard = new SpendedCards();
            spendedCard.cardTypeID = feeder.GetComponent<RewardIconUI>().resource.cardType.CardTypeId; 
            // The effective count is the number chosen with plus and minus, not the number owned.
            spendedCard.count= (feeder.GetComponent<RewardIconUI>().resource.namedStats["Amount"].effectiveValue);
            data.spendedCards.Add(spendedCard);
           
        }






        scene.OpenPopup<PopupLoading>("PopupLoading",
                (popupLoad) => {
                popupLoad.text.text = "Updating card data...";
               
                StartCoroutine(IOManager.Instance.SendRequest<ImproveCardResponse>("ImproveCardFromStash.do", data,
                (ImproveCardResponse answer) =>
                {
                    //if answet success
                    if (answer.Success == "true")
                    {
                          


                        //іnitlize new values
                        upgradingCard.namedStats["LEVEL"].baseValue = int.Parse(answer.Card.levelAfter);
                        upgradingCard.namedStats["ATTACK"].baseValue = int.Parse(answer.Card.attackAfter);
                        upgradingCard.namedStats["HEALTH"].baseValue = int.Parse(answer.Card.healthAfter);
                        upgradingCard.namedStats["EXPERIENCE"].baseValue = int.Parse(answer.Card.expAfter);

                        string rarity = upgradingCard.namedStats["Rarity"].baseValue.ToString();
                        string lvl = answer.Card.levelAfter;
                        // The experience cap comes from the table row for the new level, so the
                        // table must contain that level for this rarity.
                        upgradingCard.namedStats["EXPERIENCE"].maxValue = expToLevelDictionary.rarity[rarity][lvl].expToLevel;

                        // Resetting every modifier to zero drops the preview, so the shown values
                        // equal the new base values.
                        foreach (Stat stat in upgradingCard.namedStats.Values)
                        {
                            stat.modifiers.Clear();
                            stat.AddModifier(new Modifier(0));

                        }

                        //Remove feeders cards
                        foreach (GameObject feeder in cardsFeeders){
                            Destroy(feeder.gameObject);
                        }
                        cardsFeeders.Clear();
                        UpdateSlotsState();

                        // The stash is fetched again because the server spent the feeder copies.
                        // This request runs on its own, so result(true) and closing the popup
                        // happen before the stash reply arrives.
                        StartCoroutine(IOManager.Instance.SendRequest<StashResponse>("ShowStash.do", new SimpleData(),
                             (StashResponse resp) =>
                            {
                                Player.Instance.UpdateStash(resp.Stash);
                            SwitchToStash();
                            }));

                           result(true);
                        scene.ClosePopup();
                    }
                    else
                    {
                        scene.OpenPopup<PopupOneButton>("PopUpOneButton", (popup) =>
                        {


                            popup.Message.text = "Something went wrong... Change cards in squad and try again.";
                        });
                        result(false);
                        scene.ClosePopup();


                    }
                }));
                });

                Debug.Log("Result =" + result);

              }

        #region SelectedCard
        /// <summary>
        /// Only icons under the scroll view are searched; feeders parented under slots keep their
        /// own highlight.
        /// </summary>
        public void SetSelectedStashElement(GameObject cardIcon)
        {
            foreach (var card in CardsScrollView.transform.GetComponentsInChildren<RewardIconUI>())
            {
                if (card.isSelected) card.SetHighlightingEnabled(false);
            }

            cardIcon.GetComponent<RewardIconUI>().SetHighlightingEnabled(true);
        }

    

        /// <summary>
        /// Does the same for reserve icons, which carry CardIconUI instead of RewardIconUI.
        /// </summary>
        public void SetSelectedReservElement(GameObject cardIcon)
        {
            foreach (var card in CardsScrollView.transform.GetComponentsInChildren<CardIconUI>())
            {
                if (card.isSelected) card.SetHighlightingEnabled(false);
            }

            cardIcon.GetComponent<CardIconUI>().SetHighlightingEnabled(true);
        }
    #endregion
    /// <summary>
    /// Resets Cost and Amount, deactivates every slot and parents each feeder into its slot,
    /// centred. It then opens the next free slot and shows the counter panel only when at least one
    /// feeder exists.
    /// </summary>
    public void UpdateSlotsState()
    {
       var summ = 0;
        Cost.text = "0";
        Amount.text = "";
      

        foreach (GameObject slot in Slots){
            slot.GetComponent<CCGKit.GUI.SlotContainer>().ActivateSlot(false);
        }
            for (int i = 0; i < cardsFeeders.Count; i++)
            {
            if (Slots.Count >= cardsFeeders.Count)
            {

                cardsFeeders[i].transform.SetParent(Slots[i].transform);
                cardsFeeders[i].transform.localPosition = Vector3.zero;
                    
                    summ += cardsFeeders[i].GetComponent<RewardIconUI>().resource.namedStats["Price"].baseValue;
            }
            
            }

        // These conditions short-circuit, so upgradingCard is read only while a big card view
        // exists. The level check includes the previewed gain, so no free slot appears once the
        // preview reaches max.
        if (Slots.Count>cardsFeeders.Count && CardPosition.GetComponentInChildren<CardView>()!=null &&upgradingCard.namedStats["LEVEL"].effectiveValue < upgradingCard.namedStats["LEVEL"].maxValue) {

            // The free slot is at index cardsFeeders.Count, directly after the last filled slot.
            Slots[cardsFeeders.Count].GetComponent<CCGKit.GUI.SlotContainer>().ActivateSlot(true);
            Slots[cardsFeeders.Count].GetComponent<CCGKit.GUI.SlotContainer>().Button.GetComponent<Button>().onClick.AddListener(()=> {
                if (currentTabState == tabState.Reserv) {
                                    SwitchToStash();
                }
            });

        }

        if (cardsFeeders.Count > 0) {
            PlusButton.transform.parent.gameObject.active = true;
        }
        else
            PlusButton.transform.parent.gameObject.active = false;

    }

    /// <summary>
    /// Clears the tab while the events still exist, then drops the delegates and the event.
    /// OnEnable creates onFeedCanged again before its own ClearTab.
    /// </summary>
    private void OnDisable()
    {
        ClearTab();
        currentTabState = tabState.Reserv;
        onCounterValueChanged = null;
        onFeedCanged = null;
        OnSelectedFeederChange = null;
        Money.gameObject.SetActive(false);
        UpdateSlotsState();
       
    }
}
