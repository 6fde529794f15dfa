/*
 * Shows a RuntimeSquad on the board. PrepareForBattle reads the squad's ATTACK and HEALTH stats
 * and fills the texts. It then creates a card icon for each member in the position slots and an
 * ability icon for each combo that has a slot. Finally it stores and subscribes handlers for stat
 * changes and for keywords being added or removed. Stat changes redraw the texts with DOTween
 * pulses, and health changes also slide the health bar and float a signed delta. OnDestroy
 * detaches the handlers held in the four delegate fields from the stats and squad they were
 * attached to.
 */
using System.Collections.Generic;
using System.Linq;
using CCGKit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CCGKit.GUI;

public class BoardSquad : MonoBehaviour
{
    /// <summary>
    /// Set by PrepareForBattle or PopulateWithInfo; OnDestroy unsubscribes the keyword handlers
    /// from it.
    /// </summary>
    public RuntimeSquad Squad { get; private set; }

    /// <summary>
    /// Member icons built by PrepareForBattle, which starts a fresh list on each call; the DEATH
    /// keyword toggles their dead effect.
    /// </summary>
    [HideInInspector]
    public List<CardIcon> Cards = new List<CardIcon>();

    /// <summary>
    /// Filled by PrepareForBattle and never cleared, so each call appends more icons.
    /// </summary>
    public List<TeamAbillityIcon> Combos = new List<TeamAbillityIcon>();

    /// <summary>
    /// Holds a placeholder Stat until the squad's ATTACK stat replaces it; the board shows its
    /// maxValue.
    /// </summary>
    public Stat attackStat { get; protected set; } = new Stat(false);

    /// <summary>
    /// The board treats baseValue as current health and maxValue as full health.
    /// </summary>
    [HideInInspector]
    public Stat healthStat { get; protected set; } = new Stat(false);

    [UnityEngine.HideInInspector]
    public GameObject fightTargetingArrowPrefab;

    /// <summary>
    /// Multiplies every tween duration in UpdateAttack and UpdateHealth, so larger values slow
    /// them; at 2 the 0.4 s scale-up lasts 0.8 s.
    /// </summary>
    [HideInInspector]
    public float AnimationsSpeed = 1f;

    [SerializeField] public GameObject squadMemberPrefab;

    [SerializeField] public GameObject AbilityIconPrefab;

    [SerializeField] protected SpriteRenderer glowSprite;
    [SerializeField] protected SpriteRenderer pictureSprite;
    [SerializeField] protected TMPro.TextMeshPro attackText;
    [SerializeField] protected TMPro.TextMeshPro healthText;

    [SerializeField] protected SpriteRenderer HealthBar;

    /// <summary>
    /// Combo slots; combos past Combo.Count get no icon.
    /// </summary>
    [SerializeField] protected List<Transform> Combo;

    /// <summary>
    /// Member i goes to slot i % Count, so with 3 slots member 3 shares slot 0; an empty list makes
    /// the int modulo throw DivideByZeroException.
    /// </summary>
    [SerializeField] protected List<Transform> CardsPositions;

    [SerializeField] protected Transform EffectsBar;

    public SpriteRenderer BodySprite;

    [SerializeField] public Transform SpellStartPoint;
    [SerializeField] public Transform DmgRecievpoint;

    [SerializeField] protected TMPro.TextMeshPro attackEffectValueText;
    [SerializeField] protected TMPro.TextMeshPro healthEffectValueText;

    /// <summary>
    /// Resting local y of the floating health delta, captured in PrepareForBattle and restored at
    /// the end of each health animation.
    /// </summary>
    private float _healthStartValueTextPosition;
    private float _attackEffectStartPosition;

    /// <summary>
    /// Maps each effect to its bar icon so removal can find and destroy it; Dictionary.Add throws
    /// if the same effect is added twice without removal.
    /// </summary>
    private Dictionary<RuntimeEffect, GameObject> EffectsIcons = new Dictionary<RuntimeEffect, GameObject>();

    [HideInInspector]
    public StandartPlayer ownerPlayer;

    protected virtual void Awake()
    {
    }

    [HideInInspector]
    public bool isPlayable;
    [HideInInspector]
    public int numTurnsOnBoard;
    /// <summary>
    /// Local x of the bar when the squad has no health; local x 0 is full health (see
    /// UpdateHealth).
    /// </summary>
    float HPBarStartPosition;

    /// <summary>
    /// These positions must be read before anything moves, and the bar's x must be read before the
    /// tween below slides it to 0.
    /// </summary>
    public void PrepareForBattle(RuntimeSquad squad)
    {

        // Zero-duration fades hide both delta texts at once.
        attackEffectValueText.DOFade(0, 0f);
        healthEffectValueText.DOFade(0, 0f);

        _healthStartValueTextPosition = healthEffectValueText.transform.localPosition.y;
        _attackEffectStartPosition = attackEffectValueText.transform.localPosition.y;

        HPBarStartPosition = HealthBar.transform.localPosition.x;

        Squad = squad;
        attackStat = squad.namedStats["ATTACK"];
        healthStat = squad.namedStats["HEALTH"];

        // Attack shows maxValue and health shows baseValue, the same values the change handlers
        // redraw.
        attackText.text = attackStat.maxValue.ToString();
        Debug.Log("attack text " + attackText.text);
        healthText.text = healthStat.baseValue.ToString();
        Debug.Log(squad.squadNumber + " Squad Health " + healthStat.baseValue + " / " + healthStat.maxValue);

        // Slides the bar to 0, which UpdateHealth treats as full health.
        HealthBar.transform.DOLocalMoveX(0, .2f);


        // Update text and color of card stats when they change.

        onAttackStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateAttack(attackText, attackStat, oldValue, newValue);
        };

        // Each handler is kept in a field so that OnDestroy can remove the same delegate instance.
        attackStat.onValueChanged += onAttackStatChangedDelegate;

        onHealthStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateHealth(healthStat, healthText, oldValue, newValue);
        };

        healthStat.onValueChanged += onHealthStatChangedDelegate;

        Cards = new List<CardIcon>();
        // Create icon objects for board.
        for (int i = 0; i != squad.squadMembers.Count; i++)
        {
            var member = squad.squadMembers[i];
            
            // Spawned under the slot, then moved under the board at the slot's world position.
            var icon = Instantiate(squadMemberPrefab, CardsPositions[i % CardsPositions.Count]).GetComponent<CardIcon>();

            icon.PopulateWithInfo(member);

            icon.SetHighlightingEnabled(false);

            var tr = icon.transform;

            tr.parent = transform;

            tr.position = CardsPositions[i % CardsPositions.Count].position;

            tr.localScale = new Vector3(0.75f, 0.7f, 0.7f);

            icon.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingLayerName = "BoardCards";
            icon.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 1;

            Cards.Add(icon);
            
        }

        for (int i = 0; i < Squad.combos.Count; i++)
        {
            // Extra combos beyond the slots are skipped silently.
            if (i < Combo.Count)
            {
                var abilityIcon = Instantiate(AbilityIconPrefab, Combo[i].transform, false);

                abilityIcon.transform.localPosition = Vector3.zero;

                abilityIcon.GetComponent<Image>().enabled = false;

                abilityIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

                TeamAbillityIcon teamAb = abilityIcon.GetComponent<TeamAbillityIcon>();

                teamAb.AbillityIconPicture.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                
                teamAb.PopulateWithInfo(Squad.combos[i]);
                // RemoveAllListeners clears only listeners added from script; listeners set up in
                // the Inspector stay.
                abilityIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                Combos.Add(teamAb);
                
            }
        }
        // A DEATH effect marks every member icon dead even when the effect has no icon; effects
        // without an icon get no bar entry, so the remove handler later finds no key and returns.
        onKeywordAddedDelegate = (RuntimeEffect effect) =>
        {
            if (effect.effect == BattleEffects.DEATH)
            {
                foreach (var card in Cards)
                {
                    card.SetDeadEffect(true);
                }
            }

            if (effect.icon == null) return;

            // The new object starts at the scene root and is moved under EffectsBar with
            // worldPositionStays false, so it takes the bar's local layout.
            var go = new GameObject();
            go.transform.SetParent(EffectsBar, false);

            var img = go.AddComponent<Image>();
            img.sprite = effect.icon;

            var sg = go.AddComponent<UnityEngine.Rendering.SortingGroup>();
            sg.sortingLayerName = "BoardCards";
            sg.sortingOrder = 0;

            EffectsIcons.Add(effect, go);
        };

        onKeywordRemovedDelegate = (RuntimeEffect effect) =>
        {
            if (effect.effect == BattleEffects.DEATH)
            {
              foreach (var card in Cards)
                {
                    card.SetDeadEffect(false);
                }
            }

            // Guards against effects that never got a bar icon.
            if (EffectsIcons.ContainsKey(effect) == false) return;

            var go = EffectsIcons[effect];

            EffectsIcons.Remove(effect);

            Destroy(go);
        };

        Squad.onKeywordAdded += onKeywordAddedDelegate;
        Squad.onKeywordRemoved += onKeywordRemovedDelegate;
    }

    protected System.Action<int, int> onAttackStatChangedDelegate;

    protected System.Action<int, int> onHealthStatChangedDelegate;

    protected System.Action<RuntimeEffect> onKeywordAddedDelegate;

    protected System.Action<RuntimeEffect> onKeywordRemovedDelegate;

    /// <summary>
    /// Stats and Squad are dereferenced here, so a binding call must have set Squad before this
    /// runs.
    /// </summary>
    protected virtual void OnDestroy()
    {
        healthStat.onValueChanged -= onHealthStatChangedDelegate;
        attackStat.onValueChanged -= onAttackStatChangedDelegate;

        Squad.onKeywordAdded -= onKeywordAddedDelegate;
        Squad.onKeywordRemoved -= onKeywordRemovedDelegate;
    }

    /// <summary>
    /// Binds the stats and texts without creating icons or touching the bar; attack starts from
    /// baseValue here, while UpdateAttack later shows maxValue.
    /// </summary>
    public virtual void PopulateWithInfo(RuntimeSquad squad)
    {

        Squad = squad;

        // Keep a reference to each relevant card stat.
        attackStat = squad.namedStats["ATTACK"];
        healthStat = squad.namedStats["HEALTH"];

        // Set texts.
        attackText.text = attackStat.baseValue.ToString();
        healthText.text = healthStat.baseValue.ToString();

        // Update text and color of card stats when they change.

        onAttackStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateAttack(attackText, attackStat, oldValue, newValue);
        };

        attackStat.onValueChanged += onAttackStatChangedDelegate;

        onHealthStatChangedDelegate = (int oldValue, int newValue) =>
        {
            UpdateHealth(healthStat, healthText, oldValue, newValue);
        };

        healthStat.onValueChanged += onHealthStatChangedDelegate;

        // Turn off highlighting by default.
        SetHighlightingEnabled(false);
    }


    public virtual void UpdateCardKeywords()
    {
    }

    /// <summary>
    /// Colour compares maxValue with baseValue; for example, base 5 and max 7 shows "7" in green.
    /// The text then pulses to scale 0.2 and settles at 0.1525488.
    /// </summary>
    private void UpdateAttack(TMPro.TextMeshPro text, Stat stat, int oldValue, int newValue)
    {
        text.text = stat.maxValue.ToString();

        if (stat.maxValue > stat.baseValue)
        {
            text.color = Color.green;
        }
        else if (stat.maxValue < stat.baseValue)
        {
            text.color = Color.red;
        }
        else
        {
            text.color = Color.white;
        }

        var sq = DOTween.Sequence();
        sq.Append(text.transform.DOScale(new Vector3(0.2f, 0.2f, 1f), 0.4f * AnimationsSpeed));
        sq.Append(text.transform.DOScale(new Vector3(0.1525488f, 0.1525488f, 1f), 0.2f * AnimationsSpeed));
        sq.Play();
    }

    /// <summary>
    /// Colour rules: baseValue above maxValue is green, and below 30% of maxValue is red. With max
    /// 60, health 17 is red (17 &lt; 18) and health 18 is white.
    /// </summary>
    private void UpdateHealth(Stat stat, TMPro.TextMeshPro text, int oldValue, int newValue)
    {
        text.text = stat.baseValue.ToString();
        if (stat.baseValue > stat.maxValue)
        {
            text.color = Color.green;
        }
        else if (stat.baseValue < stat.maxValue * 0.3)
        {
            text.color = Color.red;
        }
        else
        {
            text.color = Color.white;
        }

        // A +5 change shows " + 5"; a negative change already carries its minus sign from
        // ToString.
        var dif = newValue - oldValue;
        if (dif > 0)
        {
            healthEffectValueText.color = Color.green;
            healthEffectValueText.text = " + " + dif.ToString();
        }
        else if (dif < 0)
        {
            healthEffectValueText.color = Color.red;
            healthEffectValueText.text = dif.ToString();
        }
        else
        {
            healthEffectValueText.text = "";
            healthEffectValueText.color = Color.white;
        }

        var progress = stat.baseValue;
        var maxBarProgress = stat.maxValue;

        // The bar is interpolated from HPBarStartPosition (0 health) to 0 (full); with start -2
        // and health 30/60, xPos = -2 + 30*2/60 = -1.
        float xPos = HPBarStartPosition + (progress * (0 - HPBarStartPosition) / maxBarProgress);
        Debug.Log("Progress on location is " + progress + " / " + maxBarProgress + "new X position " + xPos);

        // First 0.4 s: the bar moves, the text grows, and the delta rises and fades in, all
        // together. Then the text shrinks over 0.2 s and the delta holds 0.5 s and fades out over
        // 1 s. Finally it snaps back to its resting y. All durations are scaled by
        // AnimationsSpeed.
        var sq = DOTween.Sequence();
        sq.Append(HealthBar.transform.DOLocalMoveX(xPos, 0.4f * AnimationsSpeed));
        sq.Join(text.transform.DOScale(new Vector3(0.2f, 0.2f, 1f), 0.4f * AnimationsSpeed));
        sq.Join(healthEffectValueText.transform.DOLocalMoveY(4f, .4f * AnimationsSpeed));
        sq.Join(healthEffectValueText.DOFade(1, 0.1f * AnimationsSpeed));
        sq.Append(text.transform.DOScale(new Vector3(0.1525488f, 0.1525488f, 1f), 0.2f * AnimationsSpeed));
        sq.Append(healthEffectValueText.DOFade(1, 0.5f * AnimationsSpeed));
        sq.Append(healthEffectValueText.DOFade(0, 1f * AnimationsSpeed));
        sq.Append(healthEffectValueText.transform.DOLocalMoveY(_healthStartValueTextPosition, 0));
        sq.Play();
    }

    public void SetHighlightingEnabled(bool enabled)
    {
        glowSprite.enabled = enabled;
    }

    public void StopSleepingParticles()
    {

    }

    private void OnTriggerEnter2D(Collider2D collider)
    {

    }

    private void OnTriggerExit2D(Collider2D collider)
    {

    }

    private void OnMouseDown()
    {

    }

    private void OnMouseUp()
    {

    }

    /// <summary>
    /// Returns immediately without doing anything.
    /// </summary>
    public void ResolveCombat()
    {
        return;

    }
}
