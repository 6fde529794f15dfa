/*
 * A counter bound to one Stat that displays one property (ShowValueFrom) and, with
 * PlusMinusButtons, steps another (ChangingValue) by ChangingBy. Counters in ConnectedStats move
 * the opposite way, so a step here is taken from or returned to them. With CreateVirtual it works
 * on a new Stat copied from the given one, leaving the original untouched. PopulateWithDelegate
 * has to run first, since it sets the Stat that every other method reads.
 */
using CCGKit;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatCounterWithDelegate : MonoBehaviour
{
    [Space]
    public StatProps ShowValueFrom;
    public StatProps ChangingValue;
    [Space]
    
    public bool CreateVirtual;
    public bool LockOnMinValue;
    [Space]
    
    public bool PlusMinusButtons;
    public Button PlusButon;
    public Button MinusButon;
    [Space]

    public StatCounterWithDelegate[] ConnectedStats;
    public int ChangingBy = 1;
    [Space]
    
    public TextMeshProUGUI ValueTextField;
    
    /// <summary>
    /// The Stat this counter reads and changes: either the one passed in or its virtual copy.
    /// </summary>
    Stat ReceivedStat;
    Action<int, int> ChangeValueDelegate;

    /// <summary>
    /// Values start at 1, so a field left at the default 0 matches no case: ShowValue returns 0 and
    /// ChangeValue does nothing.
    /// </summary>
    public enum StatProps
    {
        baseValue =1,
        effectiveValue =2,
        minValue =3,
        maxValue =4,
    }

    /// <summary>
    /// Listeners are added without removing earlier ones, so each call binds one more handler to
    /// each button.
    /// </summary>
    public void PopulateWithDelegate(Stat changingStat)
    {
        SetStat(changingStat);
        ValueTextField.text = ShowValue().ToString();
        ValueTextField.color = Color.green;
        if(PlusMinusButtons){
            PlusButon.onClick.AddListener(delegate
            {
                // Adds only when the first linked counter holds at least ChangingBy, or freely when
                // there is none. Example: linked holds 2 and ChangingBy is 3, so nothing happens.
                if (ConnectedStats == null || ConnectedStats.Length == 0 || ConnectedStats[0].ShowValue() >= ChangingBy)
                {
                    ChangeValue(ChangingBy);
                    if (ConnectedStats != null)
                    {
                        foreach (var c in ConnectedStats)
                        {
                            c.ChangeValue(-ChangingBy);
                        }
                    }
                }
            });
            MinusButon.onClick.AddListener(delegate
            {
                // Steps down only while the shown value is above the Stat's minValue. Example:
                // minValue 5, shown 6 and ChangingBy 1 allow one press, then block. Unlike the
                // plus path, every linked counter is credited without a check.
                if (ShowValue() > ReceivedStat.minValue)
                {
                    ChangeValue(-ChangingBy);
                    UpdateStatText();
                    if (ConnectedStats != null)
                    {
                        foreach (var c in ConnectedStats)
                        {
                            c.ChangeValue(ChangingBy);
                        }
                    }
                }
            });
        }

    }

    /// <summary>
    /// Refreshes the text and plays a pop: it scales to 1.4 over 0.2 s, then back to 1 over 0.1 s.
    /// </summary>
    private void UpdateStatText()
    {
        ValueTextField.text = ShowValue().ToString();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(ValueTextField.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.2f ));
        sequence.Append(ValueTextField.transform.DOScale(Vector3.one, 0.1f ));
        sequence.Play();
    }

    void SetStat(Stat originalStat)
    {
        // The copy takes only name, baseValue and maxValue, with minValue 0. With LockOnMinValue,
        // minValue becomes the original's value of the changed property, so minus cannot go below
        // the start; e.g. base 5 gives minValue 5. The effectiveValue case keeps 0.
        if(CreateVirtual){
            ReceivedStat = new Stat(false);
            ReceivedStat.name = originalStat.name;
            ReceivedStat.baseValue = originalStat.baseValue;

            ReceivedStat.minValue = 0;
            ReceivedStat.maxValue = originalStat.maxValue;
            if(LockOnMinValue){
                switch(ChangingValue){
                    case StatProps.effectiveValue:break;
                    case StatProps.baseValue:ReceivedStat.minValue = originalStat.baseValue;break;
                    case StatProps.maxValue:ReceivedStat.minValue = originalStat.maxValue;break;
                    case StatProps.minValue:ReceivedStat.minValue = originalStat.minValue;break;
                }
            }
            return;
        }
        ReceivedStat = originalStat;
    }

    public int ShowValue()
    {
        switch (ShowValueFrom) {
            case StatProps.baseValue:return ReceivedStat.baseValue;
            case StatProps.effectiveValue:return ReceivedStat.effectiveValue;
            case StatProps.maxValue:return ReceivedStat.maxValue;
            case StatProps.minValue:return ReceivedStat.minValue;
            default:return 0;
        }
    }

    /// <summary>
    /// Base, max and min change directly, while effectiveValue changes through an added Modifier.
    /// Each case refreshes the text.
    /// </summary>
    void ChangeValue(int changingBy)
    {
        switch (ChangingValue) {
            case StatProps.baseValue:
                ReceivedStat.baseValue += changingBy;
                 UpdateStatText();
                 break;
            case StatProps.effectiveValue:
                ReceivedStat.AddModifier(new Modifier(changingBy));
                 UpdateStatText();
                 break;
            case StatProps.maxValue:
                ReceivedStat.maxValue += changingBy;
                 UpdateStatText();
                 break;
            case StatProps.minValue:
                 ReceivedStat.minValue += changingBy;
                 UpdateStatText();
                 break;
        }

    }


}
