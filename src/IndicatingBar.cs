/*
 * Displays a Stat as text and, optionally, as a bar that slides along its local X axis. In Awake
 * it can bind itself to a named player stat or to the Amount stat of a named player resource. The
 * other Populate methods bind a given stat, resource or price, and each of them ends in
 * PopulateWithInfo. PopulateWithInfo draws the current value and subscribes to the stat's
 * onValueChanged, so UpdateStatText redraws, recolors and pulses the text on each change.
 * OnDestroy removes that subscription.
 */
using CCGKit;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IndicatingBar : MonoBehaviour
{
    public GameObject Bar;
    public TextMeshProUGUI ProgressText;
    public TextMeshProUGUI NameText;

    [HideInInspector]
    public Stat stat;
    /// <summary>
    /// This is the bar's local X at Awake. It is treated as the empty position, and local X 0 is
    /// the full position.
    /// </summary>
    private float barStartPosition;
    protected Action<int,int> onLevelChangedIconDelegate;

    public bool haveLinkedStat;
    public bool haveLinkedResource;

    public string SourceName;

    public bool showInPercents;
    public bool GreenWhenIncreece;
    public bool redWhenDecreece;

    public bool mayExceed;
    public bool redIfExceed; 

    public bool showMaxValue;

    public Image Icon;

    public string prefix = "";
    public string postfix = "";

    public bool customOutput;

    /// <summary>
    /// Restored on disable and at the start of every UpdateStatText, which undoes green or red
    /// tints.
    /// </summary>
    Color defaultColor;

    void Awake()
    {
        // Taken before PopulateWithInfo, which may already tint the text red.
        defaultColor = ProgressText.color;
        if(Bar != null)
        {
            barStartPosition = Bar.transform.localPosition.x;
        }

        // Linked stats are bound in Awake, so SourceName must match a key of
        // Player.Instance.namedStats by the time the object wakes.
        if (haveLinkedStat)
        {
            stat = Player.Instance.namedStats[SourceName];
            PopulateWithInfo();
        }
        else if (haveLinkedResource)
        {
            PopulateWithResourceInfo();
        }
    }

    void OnDisable()
    {
        ProgressText.color = defaultColor;
    }

    public void PopulateWithInfo()
    {
        if (showInPercents)
        {
            // Example: effectiveValue 45 and maxValue 60 give 100*45/60 = 75, shown as "75%".
            ProgressText.text = Mathf.RoundToInt(100 * stat.effectiveValue / stat.maxValue).ToString() + "%";
        }
        else if (showMaxValue)
        {
            ProgressText.text = stat.effectiveValue + " / " + stat.maxValue;
        }
        else
        {
            ProgressText.text = stat.effectiveValue.ToString();
        }

        ProgressText.text = customOutput ? prefix + ProgressText.text + postfix : ProgressText.text;

        // Only the exceed case tints the text here; the green and red tints for changes come from
        // UpdateStatText.
        if (stat.effectiveValue > stat.maxValue && redIfExceed)
        {
            ProgressText.color = Color.red;
        }

        



        if (Bar != null)
        {
            // This maps linearly from barStartPosition at value 0 to 0 at maxValue. For example,
            // with start -200 and value 30 of 120: -200 + 30*200/120 = -150. Values above maxValue
            // snap to the full position 0.
            float x = barStartPosition + stat.effectiveValue * (0 - barStartPosition) / stat.maxValue;

            if(stat.effectiveValue > stat.maxValue)
            {
                x = 0;
            }

            Sequence s = DOTween.Sequence();
            s.Append(Bar.transform.DOLocalMoveX(x, 0.4f, false));
            s.Play();
        }
        

        // The handler skips unchanged values and a destroyed text. It is stored in the field
        // before subscribing so that OnDestroy can unsubscribe it.
        onLevelChangedIconDelegate = (oldValue, newValue)  =>
        {
            if (ProgressText == null || oldValue == newValue)
                return;

            UpdateStatText(ProgressText,stat);
        };

        stat.onValueChanged += onLevelChangedIconDelegate;
    }

    /// <summary>
    /// Builds a standalone stat from the given base value and bounds without drawing anything.
    /// PopulateWithInfo must follow to show the stat and subscribe to it.
    /// </summary>
    public void CreateStat(string name, int value, int minValue, int maxValue, bool mayExceed = false)
    {
        stat = new Stat(false);
        stat.name = name;
        stat.baseValue = value;
        stat.minValue = minValue;
        stat.maxValue = maxValue;
        stat.statId = 0;
        stat.AddModifier(new Modifier(0, 0));
        stat.mayExceed = mayExceed;
    }


    void UpdateStatText(TextMeshProUGUI text, Stat stat)
    {
        text.color = defaultColor;
        if (showInPercents)
        {
            text.text = Mathf.RoundToInt(100 * stat.effectiveValue / stat.maxValue).ToString() + "%";
        }
        else if (showMaxValue)
        {
            text.text = stat.effectiveValue + " / " + stat.maxValue;
        }
        else
        {
            text.text = stat.effectiveValue.ToString();
        }

        text.text = customOutput ? prefix + text.text + postfix : text.text;

        // Colors compare against baseValue, not the previous value. The text turns green when
        // above base, and red when below base or above max. Green takes precedence when both could
        // apply.
        if (stat.effectiveValue > stat.baseValue && GreenWhenIncreece)
        {
            text.color = Color.green;
        }
        else if ((stat.effectiveValue < stat.baseValue && redWhenDecreece) || (stat.effectiveValue > stat.maxValue && redIfExceed))
        {
            text.color = Color.red;
        }

        // Pulse: scale up to 1.4 over 0.4 s, then back to 1 over 0.2 s.
        Sequence s = DOTween.Sequence();
        s.Append(text.transform.DOScale(new Vector3(1.4f, 1.4f, 1), 0.4f));
        s.Append(text.transform.DOScale(new Vector3(1, 1, 1), 0.2f));
        s.Play();

        if (Bar != null)
        {
            float x = barStartPosition + stat.effectiveValue * (0 - barStartPosition) / stat.maxValue;
            

            if (stat.effectiveValue > stat.maxValue)
            {
                x = 0;
            }

            Sequence sn = DOTween.Sequence();
            sn.Append(Bar.transform.DOLocalMoveX(x, 0.4f, false));
            sn.Play();
        }

    }

    public void PopulateWithResourceInfo()
    {
        // Binds the named resource's Amount stat and, when an Icon is assigned, shows its item
        // graphic.
        stat = Player.Instance.namedResources[SourceName]?.namedStats["Amount"];

        var icon = GameController.Instance.graphics.GetItemIconUI(Player.Instance.namedResources[SourceName]?.graphicPartName);
        if (icon != null && Icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;
        }

        PopulateWithInfo();
    }

    public void PopulateWithCustomStatInfo(Stat stat)
    {
        // This clears modifiers on the caller's own Stat instance before binding it.
        stat.modifiers.Clear();
        this.stat = stat;
        PopulateWithInfo();
    }

    public void PopulateWithCustomResourceInfo(RuntimeResource resource)
    {
        SourceName = resource.type;
        stat = resource.namedStats["Amount"];
        
        var icon = GameController.Instance.graphics.GetItemIconUI(resource.graphicPartName);
        if (icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;
        }

        PopulateWithInfo();
    }
    
    public void PopulateWithVirtualResourceInfo(RuntimeResource resource, Stat stat)
    {
        SourceName = resource.type;
        this.stat = stat;
        if(NameText != null)
            NameText.text = resource.name ?? "";
        
        var icon = GameController.Instance.graphics.GetItemIconUI(resource.graphicPartName);
        if (icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;
        }

        PopulateWithInfo();
    }
    
    
    public void PopulateWithCustomItemPrice(RuntimeResource resource, int price)
    {
        SourceName = resource.type;
        // Wraps the price in a new Stat instead of reading a player amount, so the display is not
        // tied to any player stat.
        stat = new Stat(price, 0, Int32.MaxValue, false);
        
        var icon = GameController.Instance.graphics.GetItemIconUI(resource.graphicPartName);
        if (icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;
        }

        PopulateWithInfo();
    }

    private void OnDestroy()
    {
        // Unsubscribes the current handler so the stat stops calling into this destroyed
        // component.
        if(stat != null)
            stat.onValueChanged -= onLevelChangedIconDelegate;
    }
}
