/*
 * Shows a RuntimeCard as a UI card. PopulateWithInfo first detaches from any card shown before,
 * reads the LEVEL, HEALTH, ATTACK and SPEED stats into texts, and loads the picture, evolution and
 * rarity sprites. It then subscribes handlers that redraw and pulse a stat's text when the stat
 * changes. When the card's CardDestroyer event fires, the view destroys its own GameObject.
 * SetBasePreview adds or clears a listener on _cardViewEvent that opens a full card info popup.
 * PopulateWithInfo replaces that event, so preview must be enabled after populating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CCGKit;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class CardFull_UI : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity can store and show the event; it passes the RuntimeCard to listeners.
    /// </summary>
    [Serializable]
    public class CardViewEvent : UnityEvent<RuntimeCard> { }

    [SerializeField] public Button button;

    [SerializeField] protected CanvasGroup thisCanvasGroup;

    [SerializeField] protected Image glowSprite;
    [SerializeField] protected Image shadowSprite;
    [SerializeField] protected Image pictureSprite;
    [SerializeField] protected GameObject Star;

    [SerializeField] protected TextMeshProUGUI costText;
    [SerializeField] protected TextMeshProUGUI nameText;
    [SerializeField] protected TextMeshProUGUI attackText;
    [SerializeField] protected TextMeshProUGUI healthText;
    [SerializeField] protected TextMeshProUGUI speedText;
    [SerializeField] protected TextMeshProUGUI levelText;
    [SerializeField] protected Image EvolutionSprite;
    [SerializeField] protected Image Rarity;
    [SerializeField] protected TextMeshProUGUI bodyText;

    protected GameObject previewCard;

    /// <summary>
    /// Records the last value given to SetBasePreview.
    /// </summary>
    [HideInInspector] public bool needPreview = true;

    public BaseScene scene;

    public CardViewEvent _cardViewEvent;

    public RuntimeCard card { get; private set; }

    public int manaCost { get; protected set; }

    /// <summary>
    /// Kept so that OnDestroy can remove the same delegate instances it subscribed.
    /// </summary>
    System.Action<int, int> onLevelStatChangedDelegate;
    System.Action<int, int> onHealthStatChangedDelegate;
    System.Action<int, int> onAttackStatChangedDelegate;
    System.Action<int, int> onSpeedStatChangedDelegate;
    protected System.Action<int, int> onEvolutionStatChangedDelegate;

    protected virtual void Awake()
    {
    }
    /// <summary>
    /// These stay null until the first PopulateWithInfo, which is why OnDestroy checks each one.
    /// </summary>
    private Stat levelStat,expStat, healthStat, attackStat, speedStat;
    /// <summary>
    /// Also called from PopulateWithInfo to detach from the previous card; it only removes handlers
    /// and listeners and destroys nothing.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (levelStat != null)
        {
        levelStat.onValueChanged -= onLevelStatChangedDelegate;
        }
        if (healthStat != null)
        {
        healthStat.onValueChanged -= onHealthStatChangedDelegate;
        }
        if (attackStat != null)
        {
        attackStat.onValueChanged -= onAttackStatChangedDelegate;
        }
        if (speedStat != null)
        {
        speedStat.onValueChanged -= onSpeedStatChangedDelegate;
        }
        if (card != null)
        {
        card.CardDestroyer.RemoveListener(Destroyer);
        }
        _cardViewEvent.RemoveAllListeners();
    }

    public virtual void PopulateWithInfo(RuntimeCard card)
    {
        // Takes this view's handlers off the card it showed before, if any.
        if (this.card != null) OnDestroy();
        this.card = card;

        // A new event instance drops any preview listener, so SetBasePreview has to run after
        // this.
        _cardViewEvent = new CardViewEvent();

        // Keep a reference to each relevant card stat.
        levelStat = card.namedStats["LEVEL"];
        healthStat = card.namedStats["HEALTH"];
        attackStat = card.namedStats["ATTACK"];
        speedStat = card.namedStats["SPEED"];

        // Set texts.
        nameText.text = card.Name;
        levelText.text = levelStat.effectiveValue.ToString();
        healthText.text = healthStat.effectiveValue.ToString();
        attackText.text = attackStat.effectiveValue.ToString();
        speedText.text = speedStat.effectiveValue.ToString();
        costText.text = card.ManaCost.ToString();

        Tuple<Sprite, Material> pictures = GameController.Instance.graphics.GetCardImageUI(card.graphicPartName);

        // When no image pair is found, the picture keeps whatever sprite it had.
        if (pictures != null)
        {
            pictureSprite.sprite = pictures.Item1;
            pictureSprite.material = pictures.Item2;
        }

        // The path is built from the Evolution max and base values; max 3 with base 1 loads
        // ".../3-1", and Rarity base 2 loads ".../st2". Resources.Load returns null for a missing
        // asset, which clears the sprite.
        EvolutionSprite.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/"+card.namedStats["Evolution"].maxValue+"-"+card.namedStats["Evolution"].baseValue);
        Rarity.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/st" + card.namedStats["Rarity"].baseValue);

        // Update text and color of card stats when they change.

        onLevelStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateStatText(levelText, levelStat);
        };

        onHealthStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateStatText(healthText, healthStat);
        };

        onAttackStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateStatText(attackText, attackStat);
        };

        onSpeedStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateStatText(speedText, speedStat);
        };

        onEvolutionStatChangedDelegate = (int oldValue, int newValue) =>
        {
            EvolutionSprite.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/" + card.namedStats["Evolution"].maxValue + "-" + card.namedStats["Evolution"].baseValue);

            var originalScale = EvolutionSprite.transform.localScale;
            var sq = DOTween.Sequence();

            sq.Append(EvolutionSprite.transform.DOScale(originalScale * 1.2f, .4f));
            sq.Append(EvolutionSprite.transform.DOScale(originalScale, .2f));

            sq.Play();
        };

        levelStat.onValueChanged += onLevelStatChangedDelegate;
        healthStat.onValueChanged += onHealthStatChangedDelegate;
        attackStat.onValueChanged += onAttackStatChangedDelegate;
        speedStat.onValueChanged += onSpeedStatChangedDelegate;

        // When the card invokes CardDestroyer, this view destroys itself through Destroyer.
        this.card.CardDestroyer.AddListener(Destroyer);
    }

    /// <summary>
    /// Removes itself before destroying the GameObject; OnDestroy then runs and removes the same
    /// listener again.
    /// </summary>
    void Destroyer()
    {
        card.CardDestroyer.RemoveListener(Destroyer);

        Destroy(gameObject);
    }

    /// <summary>
    /// Each call with true adds one more listener. On invoke, the listener looks up a BaseScene at
    /// that moment and fills the popup from this.card, not from the event argument.
    /// </summary>
    public void SetBasePreview(bool enabled)
    {
        needPreview = enabled;
        if (enabled == true)
        {
            _cardViewEvent.AddListener((RuntimeCard card) =>
            {
                var scene = FindObjectOfType<BaseScene>();

                if (scene != null)
                    scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", (popup) => { popup.PopulateWithCardInfo(this.card); }, true);
            });
        }
        else
        {
            _cardViewEvent.RemoveAllListeners();
        }


    }


    /// <summary>
    /// Colour compares effectiveValue with baseValue; for example, effective 8 and base 6 shows "8"
    /// in green. The text then pulses to 1.4 scale and back to 1.
    /// </summary>
    private void UpdateStatText(TextMeshProUGUI text, Stat stat)
    {
        text.text = stat.effectiveValue.ToString();
       
        if (stat.effectiveValue > stat.baseValue)
        {
            text.color = Color.green;
        }
        else if (stat.effectiveValue < stat.baseValue)
        {
            text.color = Color.red;
        }
        else
        {
            text.color = Color.white;
        }

        // Text effect when card stat changes.
        var sq = DOTween.Sequence();
        sq.Append(text.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), .2f));
        sq.Append(text.transform.DOScale(new Vector3(1f, 1f, 1f), .1f));
        sq.Play();
    }

    /// <summary>
    /// After yielding the popup, disables the BoxCollider on the child named "Cube"; Transform.Find
    /// returns null when no such child exists.
    /// </summary>
    public IEnumerator WaitPopUp(Popup popup)
    {
        // Can't drag while in a popup.
        yield return popup;

        transform.Find("Cube").GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Every entry is measured by the Star field's width, so rowWidth = n*w + (n-1)*padding; three
    /// stars of width 2 give 3*(2-1)+1 = 4. With a -20 arc, the three angles are 10, 3.33 and
    /// -3.33, lifting the stars by 0.6, 0.2 and 0.2. A single star gets arc 0, so it is neither
    /// tilted nor lifted. Each star sits at the advancing x minus half the row.
    /// </summary>
    protected virtual void RearrangeStars(List<GameObject> Stars)
    {
        float rowWidth = 0;
        float paddingBetweenStars = -1f;
        foreach (GameObject star in Stars)
        {
            rowWidth += Star.GetComponent<SpriteRenderer>().bounds.size.x;
            rowWidth += paddingBetweenStars;
        }
        rowWidth -= paddingBetweenStars;
        Vector2 position = transform.Find("DefaultCard").position;
        float fullArc = -20f;
        if (Stars.Count == 1) { fullArc = 0; }
        float anglePerStar = fullArc / Stars.Count;
        float beginAngle = -1f * (fullArc / 2f);
        float curvature = 0.06f;

        for (int i = 0; i < Stars.Count; i++)
        {
            GameObject star = Stars[i];
            var angle = beginAngle + i * anglePerStar;
            var yAxisOffset = Mathf.Abs(angle);
            yAxisOffset *= curvature;
            star.transform.position = new Vector2(position.x - (rowWidth / 2), position.y + yAxisOffset);
            star.transform.rotation = Quaternion.Euler(0f, 0f, -angle);
            position.x += rowWidth / Stars.Count;
        }
    }

    /// <summary>
    /// Overrides the colour set by UpdateStatText until the level stat next changes.
    /// </summary>
    public void MarkLevelStatRed(bool enable)
    {
        levelText.color = enable ? Color.red : Color.white;
    }

    public bool HasShadow()
    {
        return shadowSprite.enabled;
    }


    public bool IsHighlighted()
    {
        return glowSprite.enabled;
    }

    public void SetHighlightingEnabled(bool enabled)
    {
        glowSprite.enabled = enabled;
    }

    public void SetShadowEnabled(bool enabled)
    {
        shadowSprite.enabled = enabled;
    }


    /// <summary>
    /// Dims the card to 40% opacity and blocks interaction through its CanvasGroup; false restores
    /// both.
    /// </summary>
    public void SetUnAvailable(bool enabled)
    {
        thisCanvasGroup.interactable = !enabled;
        if (enabled == true)
        {
            thisCanvasGroup.alpha = 0.4f;
        }
        else
        {
            thisCanvasGroup.alpha = 1f;
        }
    }

}
