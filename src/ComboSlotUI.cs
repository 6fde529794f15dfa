/*
 * Fills one combo row in the full card popup. It stretches the row to the width of its grandparent
 * and shows the combo's icon (not clickable), its localised name and description, its chance and
 * its type. It then adds one member icon per card type in the combo. A member uses a card from the
 * player's reserve if there is one; if not, it uses the combo's own member and is dimmed to half
 * opacity. Clicking a member icon opens that card in the parent popup.
 */
using System;
using System.Collections.Generic;
using CCGKit;
using CCGKit.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ComboSlotUI : MonoBehaviour
{
    public GameObject abilityIcon;

    public GameObject memberPrefab;

    public TextMeshProUGUI nameText;
    
    public TextMeshProUGUI descriptionText;

    public TextMeshProUGUI chanceText;
    
    public TextMeshProUGUI triggeredStatusText;

    public Transform membersContent;

    public PopupFullCardInfo parentPopup;

    public void PopulateWithInfo(TeamAbility combo, PopupFullCardInfo parent)
    {
        parentPopup = parent;
        // Inset 0 from the right edge with the grandparent's width makes the row fill that width.
        GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, transform.parent.parent.GetComponent<RectTransform>().rect.width);
        abilityIcon.GetComponent<Button>().enabled = false;
        abilityIcon.GetComponent<TeamAbillityIcon>().PopulateWithInfo(combo);
        nameText.text = combo.Name[Player.Instance.config.Localisation];
        descriptionText.text = combo.Description[Player.Instance.config.Localisation];
        chanceText.text = combo.Chance + "%";
        // PASSIVE shows in green and TRIGGER shows "Triggering"; any other type leaves the text
        // empty.
        triggeredStatusText.text = combo.Type == TeamAbility.ComboType.PASSIVE
            ? "<color=green>Passive</color>"
            : combo.Type == TeamAbility.ComboType.TRIGGER ? "Triggering" : "";
        foreach (var member in combo.CardTypes)
        {
            GameObject go = Instantiate(memberPrefab, membersContent, false); 
            List<RuntimeCard> reserveCards = Player.Instance.cardsInReserv.FindAll(x => x.CardTypeId == member);
            if (reserveCards.Count > 0)
            {
                // Ascending by effective ATTACK, so index 0 is the weakest copy; e.g. attacks 5,
                // 3, 8 pick the 3.
                reserveCards.Sort((x, x1) => x.namedStats["ATTACK"].effectiveValue.CompareTo(x1.namedStats["ATTACK"].effectiveValue));
                go.SetActive(true);
            }
            else
            {
                go.AddComponent<CanvasGroup>().alpha = 0.5f;
            }

            // Falls back to the combo's member only when the reserve has no card of this type.
            RuntimeCard card = (reserveCards.Count > 0 ? reserveCards[0] : null) ?? combo.GetMemberByTypeId(member);
            go.GetComponent<CardIconUI>().PopulateWithInfo(card);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            
            // card is a new variable on each pass, so each button opens its own member.
            go.AddComponent<Button>().onClick.AddListener(() => parentPopup.PopulateWithCardInfo(card));
        }
    }
}
