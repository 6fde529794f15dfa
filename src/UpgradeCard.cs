/*
 * Previews and performs a card level-up paid with dust resources and money. PopulateWithInfo
 * stores the card, rebuilds one bar per matching dust plus a money bar, and binds LevelSlider.
 * Each slider move previews LEVEL, EXPERIENCE, ATTACK and HEALTH as modifiers through
 * UpdateCardStats and plans dust units and cost through CalcResources. UpgradeButton is enabled
 * only when the experience is covered. The upgrade sends the planned counts to the server and, on
 * success, copies the returned base values and rebuilds the panel. OnDisable and OnDestroy strip
 * the preview modifiers from the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCard : MonoBehaviour
{
    public GameObject FeedPrefab;
    public Transform ResoucesContent;
    public Slider ResouceCountSlider;
    public Slider LevelSlider;
    public Button PlusButton;
    public Button MinusButton;
    public Button UpgradeButton;
    public ParticleSystem WowEffect;
    public TextMeshProUGUI Cost;
    public TextMeshProUGUI Levels;
    public TextMeshProUGUI Exp;
    public TextMeshProUGUI SliderStart;
    public TextMeshProUGUI SliderEnd;
    public TextMeshProUGUI SliderCurrent;
    
    /// <summary>
    /// Maps each matching dust to its bar; the bar stat's effective value is the planned unit count
    /// sent to the server.
    /// </summary>
    private Dictionary<RuntimeResource, IndicatingBar> feederCards  = new Dictionary<RuntimeResource, IndicatingBar>();
    /// <summary>
    /// Level table looked up by rarity, then by level, giving the exp needed and the attack and
    /// health multipliers.
    /// </summary>
    private ExpToLevel expToLevelDictionary;
    private int improvementCardCostModifier;
    private RuntimeCard upgradingCard;
    /// <summary>
    /// Stat of the money bar; its modifier holds the planned cost.
    /// </summary>
    private Stat AmountOfMoney;

    
    private void OnEnable()
    {
        // Puts the slider back at its lowest value when the panel is enabled.
        LevelSlider.value = LevelSlider.minValue;
    }

    public void PopulateWithInfo(RuntimeCard card)
    {
        // The upgrade stays disabled until the slider is moved above the current level with enough
        // dust.
        UpgradeButton.interactable = false;
        upgradingCard = card;
        expToLevelDictionary = Player.Instance.config.ExpToLevelDictionary;
        AddFeeders();
        var upgradingCardLevelStat = upgradingCard.namedStats["LEVEL"];
        Levels.text = upgradingCardLevelStat.effectiveValue + " / " + upgradingCardLevelStat.maxValue;
        SliderStart.text = upgradingCardLevelStat.baseValue.ToString();
        SliderEnd.text = upgradingCardLevelStat.maxValue.ToString();
        SliderCurrent.text = upgradingCardLevelStat.effectiveValue.ToString();
        LevelSlider.value = upgradingCardLevelStat.baseValue;
        LevelSlider.maxValue = upgradingCardLevelStat.maxValue;
        LevelSlider.minValue = upgradingCardLevelStat.baseValue;
        
        LevelSlider.onValueChanged.RemoveAllListeners();
        LevelSlider.onValueChanged.AddListener(delegate(float value)
        {
            // Slider values are rounded up to whole levels, e.g. 3.2 becomes 4. The stat preview
            // runs before CalcResources, which may redo it with leftover experience.
            var lvl = Mathf.CeilToInt(value);
            UpdateCardStats(lvl);
            var enoghCash = CalcResources(feederCards, lvl);
            UpgradeButton.interactable = enoghCash;
            SliderCurrent.text = lvl.ToString();
            // At or below the current level, the texts go plain and the button stays off. Above
            // it, the chosen level turns green when covered and red when not.
            if (lvl <= upgradingCardLevelStat.baseValue)
            {
                SliderCurrent.color = Color.white;
                Levels.text = upgradingCardLevelStat.effectiveValue + " / " + upgradingCardLevelStat.maxValue;
            }
            else
            {
                SliderCurrent.color = enoghCash ? Color.green : Color.red;
                Levels.text = "<color=green>" + upgradingCardLevelStat.effectiveValue + " / </color>" + upgradingCardLevelStat.maxValue;
                
            }

        });
        PlusButton.onClick.RemoveAllListeners();
        PlusButton.onClick.AddListener(delegate
        {
            LevelSlider.value += 1;
        });
        MinusButton.onClick.RemoveAllListeners();
        MinusButton.onClick.AddListener(delegate
        {
            LevelSlider.value -= 1;
        });
        UpgradeButton.onClick.RemoveAllListeners();
        UpgradeButton.onClick.AddListener(delegate
        {
            // The result is ignored here, because success and failure are handled inside
            // SyncUpgradeWithServer.
            SyncUpgradeWithServer(result =>
            {
            });
        });
    }

    /// <summary>
    /// Rebuilds the bars: old ones are destroyed and the dictionary emptied, then a bar is added
    /// for each dust whose Evolutions contain the card's Evolution value. The money bar comes last
    /// and is not put in feederCards, so money is never listed as a spent resource.
    /// </summary>
    private void AddFeeders()
    {
        feederCards.Clear();
        
        foreach (Transform t in ResoucesContent)
        {
            Destroy(t.gameObject);
        }

        foreach (var feeder in feederCards.Values)
        {
            feeder.stat.modifiers.Clear();
            feeder.stat.AddModifier(new Modifier(0,0));
        }
            var dustResources = Player.Instance.namedResources.Values.ToList().FindAll(x =>
            x.ResourceType == ResourceType.DUST && 
            x.DustProperties.Evolutions.Contains(upgradingCard.namedStats["Evolution"].effectiveValue));

            foreach (var dust in dustResources)
            {
                var cardUI = Instantiate(FeedPrefab, ResoucesContent, false);
                var indicatorBar = cardUI.GetComponent<IndicatingBar>();
                indicatorBar.PopulateWithVirtualResourceInfo(dust,new Stat(0,0,dust.namedStats["Amount"].baseValue,true));
                feederCards.Add(dust, indicatorBar);
            }

            var cardMoney = Instantiate(FeedPrefab, ResoucesContent, false);
            var indicatorBarCost = cardMoney.GetComponent<IndicatingBar>();
            indicatorBarCost.PopulateWithVirtualResourceInfo(Player.Instance.namedResources["Money"], new Stat(0,0,Player.Instance.namedResources["Money"].namedStats["Amount"].baseValue,true));
            AmountOfMoney = indicatorBarCost.stat;
            AmountOfMoney.modifiers.Clear();
    }

    /// <summary>
    /// Resets every planned count and the cost. For a target above the current level, it adds up
    /// expToLevel for each level from the current one to the target minus one and subtracts the
    /// experience already held. Example: level 2 to 4 with 100 and 150 in the table and 30 held
    /// needs 220. Returns true only when dust covers the need.
    /// </summary>
    private bool CalcResources(Dictionary<RuntimeResource, IndicatingBar> feeders, int toLevel)
    {
        AmountOfMoney.modifiers.Clear();
        foreach (var feeder in feeders.Values)
        {
            feeder.stat.modifiers.Clear();
            feeder.stat.AddModifier(new Modifier(0,0));
        }
            if (toLevel <= upgradingCard.namedStats["LEVEL"].baseValue)
            {
                Exp.text = 0 + "";
                return false;
            }
            int summExp = 0;
            int givenLevels = toLevel - upgradingCard.namedStats["LEVEL"].baseValue;
            int summMoney = 0;
            int summExpNeeded = 0;
            for (int i = upgradingCard.namedStats["LEVEL"].baseValue; i < toLevel && i<=upgradingCard.namedStats["LEVEL"].maxValue; i++)
            {
                summExpNeeded += expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][i.ToString()].expToLevel;
            }
            
            summExpNeeded -= upgradingCard.namedStats["EXPERIENCE"].baseValue;

            Exp.text = summExpNeeded+"";
            
            Debug.Log("Summ EXP Needed to full " + summExpNeeded);
            Debug.Log("GivenLevels " + givenLevels);
            Debug.Log("Summ exp" + summExp);
            // Only dust with positive Exp is planned. Example: with a need of 220, dust A at 100
            // exp owning 2 gives 2 units and leaves 20. Last dust B at 50 exp, owning at least 1,
            // gives 1 unit and leaves -30. With Rarity effective 2, the cost is (200 + 50) * 2 =
            // 500.
            var ResourceList = feeders.Keys.ToList().FindAll(x => x.DustProperties.Exp>0);
            foreach (var res in ResourceList)
            {
                int summExpInResourse = res.DustProperties.Exp * res.namedStats["Amount"].baseValue;
                // Asks for the remaining need, none once it is covered, and at most what the player
                // owns unless this is the last dust, whose bar then shows the shortfall. Example:
                // need 250 at 100 exp per unit gives 3.
                int needResource = Math.Max(0, Mathf.CeilToInt((float)summExpNeeded / res.DustProperties.Exp));
                if (res != ResourceList[ResourceList.Count - 1])
                    needResource = Math.Min(needResource, res.namedStats["Amount"].baseValue);
                    feederCards[res].stat.AddModifier(new Modifier(needResource));
                // Only the experience of the units used (and owned) is taken off the need.
                summExpNeeded -= Math.Min(summExpInResourse, res.DustProperties.Exp * needResource);
                summMoney += res.DustProperties.Exp * needResource * upgradingCard.namedStats["Rarity"].effectiveValue;
            }
            
            // A negative remainder is surplus experience, so the preview is redone to show it as
            // EXPERIENCE, here 30.
            if (summExpNeeded < 0)
            {
                UpdateCardStats(toLevel, -summExpNeeded);
            }
            AmountOfMoney.AddModifier(new Modifier(summMoney));
            return summExpNeeded <= 0;
    }
    
    /// <summary>
    /// Recomputes the preview from base values, clearing the four stats' modifiers first so
    /// repeated slider moves do not stack. Each level step multiplies attack and health by that
    /// level's factors and floors the result, e.g. attack 10 with 1.15 twice gives 11, then 12, a
    /// modifier of 2.
    /// </summary>
    private void UpdateCardStats(int toLevel, int overExp = 0)
    {
        upgradingCard.namedStats["LEVEL"].modifiers.Clear();
        upgradingCard.namedStats["LEVEL"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["EXPERIENCE"].modifiers.Clear();
        upgradingCard.namedStats["EXPERIENCE"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["ATTACK"].modifiers.Clear();
        upgradingCard.namedStats["ATTACK"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["HEALTH"].modifiers.Clear();
        upgradingCard.namedStats["HEALTH"].AddModifier(new Modifier(0));
        
        Debug.Log(" All Stats before  " + upgradingCard.namedStats["LEVEL"].effectiveValue + "  " + upgradingCard.namedStats["EXPERIENCE"].effectiveValue + "  " + upgradingCard.namedStats["ATTACK"].effectiveValue + "  " + upgradingCard.namedStats["HEALTH"].effectiveValue);
        int LevelsToLevelUp = 0;
        int AttackNeeded = 0;
        int HealthNeeded = 0;
        int attack = upgradingCard.namedStats["ATTACK"].baseValue;
        int health = upgradingCard.namedStats["HEALTH"].baseValue;
        
        for (int i = upgradingCard.namedStats["LEVEL"].baseValue; i < toLevel && i<=upgradingCard.namedStats["LEVEL"].maxValue; i++)
        {
            LevelsToLevelUp++;
            attack = Mathf.FloorToInt(attack * expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][i.ToString()].modAttack);
            health = Mathf.FloorToInt(health * expToLevelDictionary.rarity[upgradingCard.namedStats["Rarity"].baseValue.ToString()][i.ToString()].modHealth);
                Debug.Log("Summ Levels to increes is =" + LevelsToLevelUp);
        }

        // EXPERIENCE carries only overExp, which is 0 unless CalcResources passes a surplus.
        upgradingCard.namedStats["EXPERIENCE"].modifiers.Clear();
        upgradingCard.namedStats["EXPERIENCE"].AddModifier(new Modifier(overExp));
        
        upgradingCard.namedStats["LEVEL"].AddModifier(new Modifier(LevelsToLevelUp));
        AttackNeeded = (attack -upgradingCard.namedStats["ATTACK"].baseValue);
        HealthNeeded = (health - upgradingCard.namedStats["HEALTH"].baseValue);
        
        upgradingCard.namedStats["ATTACK"].AddModifier(new Modifier(AttackNeeded));
        upgradingCard.namedStats["HEALTH"].AddModifier(new Modifier(HealthNeeded));

        Debug.Log(" All Stats After  " + upgradingCard.namedStats["LEVEL"].effectiveValue + "  " +
                 upgradingCard.namedStats["EXPERIENCE"].effectiveValue + "  " +
                 upgradingCard.namedStats["ATTACK"].effectiveValue + "  " + upgradingCard.namedStats["HEALTH"].effectiveValue);
    }
    
    /// <summary>
    /// Sends each dust's type with its planned count; money is not listed. The request starts from
    /// the loading popup's setup callback, and the result callback runs when the answer arrives.
    /// </summary>
    public void SyncUpgradeWithServer(Action<bool> result)
    { 
        UpgradeCardData data = new UpgradeCardData();
        data.items = new List<SpendedResources>();
        data.cardID = upgradingCard.Id;
        foreach (var spend in feederCards)
        {
            SpendedResources spResource = new SpendedResources();
            spResource.type = spend.Key.type;
            spResource.count = spend.Value.stat.effectiveValue;
            data.items.Add(spResource);
        }
        GameController.Instance.scene.OpenPopup<PopupLoading>("PopupLoading",popupLoad =>
        {
            popupLoad.text.text = "Updating card data...";
            StartCoroutine(IOManager.Instance.SendRequest<UpgradeCardResponse>("/api/ImproveCard", data, answer =>
            {
                // The effect object is shown only when Success parses as true.
                WowEffect.gameObject.SetActive(Boolean.Parse(answer.Success));
                if (answer.Success == "true")
                {
                    // Copies the server's base values by stat name and clears every modifier. It
                    // then rebuilds the panel so the slider starts from the new level.
                    foreach(var serverStat in answer.Card.Stats){
                        upgradingCard.namedStats[serverStat.Key].baseValue = serverStat.Value.baseValue;
                    }
                    foreach (var stat in upgradingCard.namedStats.Values)
                    {
                        stat.modifiers.Clear();
                        stat.AddModifier(new Modifier(0, 0));
                    }
                    WowEffect.Play();
                    Debug.Log("wow");
                    PopulateWithInfo(upgradingCard);
                    result(true);
                }
                else
                {
                    GameController.Instance.scene.OpenPopup<PopupOneButton>("PopUpOneButton", popup =>
                    {
                        popup.Message.text = "Something went wrong... Change cards in squad and try again." ;
                    }, true);
                    result(false);
                }
                // Closes the loading popup on both branches.
                popupLoad.Close();
            }));
        }, true);
        
        Debug.Log("Result =" + result);
    }

    /// <summary>
    /// Strips the preview modifiers so the card's effective values match its base values once the
    /// panel closes, and clears the money amount's modifiers.
    /// </summary>
    private void OnDisable()
    {
            upgradingCard.namedStats["LEVEL"].modifiers.Clear();
            upgradingCard.namedStats["LEVEL"].AddModifier(new Modifier(0));
            upgradingCard.namedStats["EXPERIENCE"].modifiers.Clear();
            upgradingCard.namedStats["EXPERIENCE"].AddModifier(new Modifier(0));
            upgradingCard.namedStats["ATTACK"].modifiers.Clear();
            upgradingCard.namedStats["ATTACK"].AddModifier(new Modifier(0));
            upgradingCard.namedStats["HEALTH"].modifiers.Clear();
            upgradingCard.namedStats["HEALTH"].AddModifier(new Modifier(0));
            Player.Instance.namedResources["Money"].namedStats["Amount"].modifiers.Clear();
    }

    /// <summary>
    /// Does the same reset as OnDisable, for when the panel is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        upgradingCard.namedStats["LEVEL"].modifiers.Clear();
        upgradingCard.namedStats["LEVEL"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["EXPERIENCE"].modifiers.Clear();
        upgradingCard.namedStats["EXPERIENCE"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["ATTACK"].modifiers.Clear();
        upgradingCard.namedStats["ATTACK"].AddModifier(new Modifier(0));
        upgradingCard.namedStats["HEALTH"].modifiers.Clear();
        upgradingCard.namedStats["HEALTH"].AddModifier(new Modifier(0));
        Player.Instance.namedResources["Money"].namedStats["Amount"].modifiers.Clear();
    }
    
}
