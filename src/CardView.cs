/*
 * Shows one RuntimeCard on a card object and keeps it in step with the card's stats.
 * PopulateWithInfo unhooks any earlier card, reads the LEVEL, HEALTH, ATTACK, SPEED, Evolution and
 * Rarity stats, fills in the texts and sprites, and subscribes handlers that redraw a stat
 * whenever it changes. A click raises _cardViewEvent, and SetBasePreview can attach a listener to
 * it that opens a full card popup. PopulateWithInfo replaces that event, so SetBasePreview has to
 * be called after it, or its listener is lost. When the card's CardDestroyer event fires,
 * Destroyer destroys this view.
 */
using System.Collections.Generic;
using CCGKit;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CardView : MonoBehaviour
{
    [HideInInspector]
    public bool needPreview = true;
    [SerializeField]
    protected SpriteRenderer glowSprite;
    [SerializeField]
    protected SpriteRenderer shadowSprite;
    [SerializeField]
    protected SpriteRenderer pictureSprite;
    [SerializeField]
    protected GameObject Star;
    [SerializeField]
    protected TMPro.TextMeshPro costText;
    [SerializeField]
    protected TMPro.TextMeshPro nameText;
    [SerializeField]
    protected TMPro.TextMeshPro attackText;
    [SerializeField]
    protected TMPro.TextMeshPro healthText;
    [SerializeField]
    protected TMPro.TextMeshPro speedText;
    [SerializeField]
    protected TMPro.TextMeshPro levelText;
    [SerializeField]
    protected SpriteRenderer EvolutionSprite;
    [SerializeField]
    protected GameObject Rarity;
    [SerializeField]
    protected TMPro.TextMeshPro bodyText;
    protected GameObject previewCard;
    public BaseScene scene;
    [Serializable]
    public class CardViewEvent : UnityEvent<RuntimeCard> { };
    public RuntimeCard card { get; private set; }
    public int manaCost { get; protected set; }
    public CardViewEvent _cardViewEvent;
    Action<int, int> onLevelStatChangedDelegate;
    Action<int, int> onHealthStatChangedDelegate;
    Action<int, int> onAttackStatChangedDelegate;
    Action<int, int> onSpeedStatChangedDelegate;
    protected Action<int, int> onEvolutionStatChangedDelegate;
    Stat levelStat;
    Stat expStat;
    Stat healthStat;
    Stat attackStat;
    Stat speedStat;
    protected virtual void Awake() {}

    /// <summary>
    /// Unsubscribes each stat handler and the card's destroy handler so a destroyed view is no
    /// longer called back by a card or stats that outlive it; the null checks cover views destroyed
    /// before PopulateWithInfo ran.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (levelStat != null)
            levelStat.onValueChanged -= onLevelStatChangedDelegate;
        if (healthStat != null)
            healthStat.onValueChanged -= onHealthStatChangedDelegate;
        if (attackStat != null)
            attackStat.onValueChanged -= onAttackStatChangedDelegate;
        if (speedStat != null)
            speedStat.onValueChanged -= onSpeedStatChangedDelegate;
        if (card != null)
            card.CardDestroyer.RemoveListener(Destroyer);
        if (_cardViewEvent != null)
            _cardViewEvent.RemoveAllListeners();
    }
    public virtual void PopulateWithInfo(RuntimeCard card)
    {
        // Takes this view's handlers off the card it showed before, if any.
        OnDestroy();
        this.card = card;
        _cardViewEvent = new CardViewEvent();

        levelStat = card.namedStats["LEVEL"];
        healthStat = card.namedStats["HEALTH"];
        attackStat = card.namedStats["ATTACK"];
        speedStat = card.namedStats["SPEED"];
 
        nameText.text = card.Name;
        levelText.text = levelStat.effectiveValue.ToString();
        healthText.text = healthStat.effectiveValue.ToString();
        attackText.text = attackStat.effectiveValue.ToString();
        speedText.text = speedStat.effectiveValue.ToString();
        costText.text = card.ManaCost.ToString();

        // GetCardImage returns a sprite and material pair. When it returns null, the previous
        // picture stays.
        var cardImage = GameController.Instance.graphics.GetCardImage(card.graphicPartName);

        if (cardImage != null)
        {
            pictureSprite.sprite = cardImage.Item1;
            pictureSprite.material = cardImage.Item2;
        }
        // Loads the sprite named by the Evolution max and base values, so max 3 and base 1 loads
        // "lines-stars/3-1". If the path has no sprite, Resources.Load returns null and the frame
        // is blank.
        EvolutionSprite.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/" + card.namedStats["Evolution"].maxValue + "-" + card.namedStats["Evolution"].baseValue);
        // The Rarity base value picks the sprite, so a base of 2 loads "lines-stars/st2".
        Rarity.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/st" + card.namedStats["Rarity"].baseValue);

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
        // Built here but not attached to a stat in this class. When called, it reloads the
        // evolution sprite and scales it to 1.2 times its current scale over 0.4s, then back over
        // 0.2s.
        onEvolutionStatChangedDelegate = (int oldValue, int newValue) =>
        {
            EvolutionSprite.sprite = Resources.Load<Sprite>("GUI/CardFrameNew/lines-stars/" + card.namedStats["Evolution"].maxValue + "-" + card.namedStats["Evolution"].baseValue);
            Vector3 localScale = EvolutionSprite.transform.localScale;
            var sequence = DOTween.Sequence();
            sequence.Append(EvolutionSprite.transform.DOScale(localScale * 1.2f, 0.4f));
            sequence.Append(EvolutionSprite.transform.DOScale(localScale, 0.2f));
            sequence.Play();
        };
        levelStat.onValueChanged += onLevelStatChangedDelegate;
        healthStat.onValueChanged += onHealthStatChangedDelegate;
        attackStat.onValueChanged += onAttackStatChangedDelegate;
        speedStat.onValueChanged += onSpeedStatChangedDelegate;

        
        // Destroyer and OnDestroy remove this listener, so the card does not keep a handle to a
        // dead object.
        this.card.CardDestroyer.AddListener(Destroyer);
    }

    /// <summary>
    /// Takes itself off CardDestroyer before destroying the GameObject, so the card stops calling a
    /// view that is gone.
    /// </summary>
    public void Destroyer()
    {
        card.CardDestroyer.RemoveListener(Destroyer);
        Destroy(gameObject);
    }

    public void SetBasePreview(bool enabled)
    {
        this.needPreview = enabled;
        if (enabled)
        {
            // The listener ignores its argument and shows this.card. Each call with true adds one
            // more listener, and false clears every listener, including ones added elsewhere.
            _cardViewEvent.AddListener((card) =>
            {
                // Looks the scene up on every click rather than using the scene field.
                var scene = FindObjectOfType<BaseScene>();
                if (scene != null)
                    scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", (PopupFullCardInfo popup) =>
                    {
                        popup.PopulateWithCardInfo(this.card);
                    }, true);
            });
        } else {
            _cardViewEvent.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Colors the value against the stat's base value. With base 3, effective 5 shows a green "5",
    /// effective 2 a red "2", and equal values show white.
    /// </summary>
    void UpdateStatText(TMPro.TextMeshPro text, Stat stat)
    {
        Vector3 baseScale = Vector3.one;

        text.text = stat.effectiveValue.ToString();
        if (stat.effectiveValue > stat.baseValue)
            text.color = Color.green;
        else if (stat.effectiveValue < stat.baseValue)
            text.color = Color.red;
        else
            text.color = Color.white;

        // Pulses the text to 1.4 times Vector3.one and back to exactly Vector3.one. Any other
        // scale the text had is lost.
        Sequence s = DOTween.Sequence();
        s.Append(text.transform.DOScale(baseScale * 1.4f, 0.2f));
        s.Append(text.transform.DOScale(baseScale, 0.1f));
        s.Play();
    }

    /// <summary>
    /// The next level change runs UpdateStatText, which overwrites this color.
    /// </summary>
    public void MarkLevelStatRed(bool enable)
    {
        levelText.color = enable ? Color.red : Color.white;
    }

    public void OnMouseDown()
    {
        if (needPreview)
        {
            _cardViewEvent.Invoke(card);
            Debug.Log("MouseClick!!!!");
        }
    }

    public IEnumerator WaitPopUp(Popup popup)
    {
        yield return popup;
        // transform.Find returns null if no child is named "Cube", and this line then throws.
        transform.Find("Cube").GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// Lays the stars in a row centred on the DefaultCard child, tilted and lifted by the absolute
    /// value of each star's angle. For 3 stars 2 units wide, the width is 3*(2-1)+1 = 4 and the
    /// step is -20/3. The angles are 10, 3.33 and -3.33, which give lifts of 0.6, 0.2 and 0.2 and z
    /// rotations of -10, -3.33 and 3.33. The x starts 2 left of centre and moves 4/3 per star.
    /// </summary>
    protected virtual void RearrangeStars(List<GameObject> Stars)
    {
        float rowWidth = 0f;
        float paddingBetweenStars = -1;
        foreach (var star in Stars)
        {
            rowWidth += Star.GetComponent<SpriteRenderer>().bounds.size.x;
            rowWidth += paddingBetweenStars;
        }
        rowWidth -= paddingBetweenStars;
        Vector2 pos = transform.Find("DefaultCard").position;

        // Arc angle
        float fullArc = -20;
        if (Stars.Count == 1)
        {
            // A single star gets angle 0, so it sits flat with no lift.
            fullArc = 0;
        }
        float anglePerStar = fullArc / Stars.Count;

        float beginAngle = -1 * (fullArc / 2);

        float curvature = 0.06f;
        for (int i = 0; i < Stars.Count; i++)
        {
            GameObject star = Stars[i];
            float angle = beginAngle + i * anglePerStar;
            float yAxisOffset = Mathf.Abs(angle);
            yAxisOffset *= curvature;
            star.transform.position = new Vector2(pos.x - rowWidth / 2, pos.y + yAxisOffset);
            star.transform.rotation = Quaternion.Euler(0, 0, -1 * angle);
            pos.x += rowWidth / Stars.Count;
        }
    }

    /// <summary>
    /// Shadow and highlight state is simply whether each sprite renderer is enabled.
    /// </summary>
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
}
