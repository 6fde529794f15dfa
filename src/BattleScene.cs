/*
 * Replays a precomputed battle as animation, reading turns and actions from the current battle's
 * data rather than deciding any outcome itself. Start loads the configuration, spawns a view for
 * each squad through PrepareArmies and then runs MainBattle as a coroutine. MainBattle walks the
 * turns, pushes each recorded squad state into the RuntimeSquad list and sends each action to
 * DoAction, which picks an attack, effect, ability or card-cast animation built from DOTween
 * sequences. The board views, the RuntimeSquad list and BossSquad are shared by all these steps,
 * and GetSquad and UpdateSquadParameters map battle records back onto them. A set of
 * FullSerializer loaders reads army and recruitment JSON into the armies field and stores default
 * deck indexes in PlayerPrefs.
 */
using FullSerializer;
using System;

using System.Collections;

using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using CCGKit;
using DG.Tweening;

/// <summary>
/// A MonoBehaviour class which defines the battle scene.
/// </summary>
public class BattleScene : BaseScene
{
    public bool isSinglePlayer;

    // The prefab for a sigle card view.
    [SerializeField]
    public GameObject boardSquadPrefab;
    [SerializeField]
    public GameObject OpponentSquadPrefab;
    // The sprite that gets loaded in to the background object.
    [SerializeField]
    public SpriteRenderer Background;

    [SerializeField]
    public GameObject BossPrefab;


    /// <summary>
    /// Board views for squads in regular slots; each view is tied to its squad data through
    /// PrepareForBattle. A boss is kept apart in BossSquad and never enters OpponentSquads.
    /// </summary>
    public List<BoardSquad> PlayerSquads = new List<BoardSquad>();
    public List<BoardSquad> OpponentSquads = new List<BoardSquad>();
    /// <summary>
    /// Runtime stat holders for every spawned squad, boss included, searched by squad number plus
    /// army in UpdateSquadParameters.
    /// </summary>
    public List<RuntimeSquad> Squads = new List<RuntimeSquad>();

    [SerializeField]
    public GameObject cardIconPrefab;

    public GameObject DamageEffectPrefab;
    public GameObject BaseSpellPrefab;
    public GameObject CardPreviewPrefab;

    /// <summary>
    /// Base time unit for every wait and tween in the replay; a larger value plays slower. With the
    /// default 2, an ability waits 2/6 ≈ 0.33 s and any other action 2 × 0.8 = 1.6 s.
    /// </summary>
    public float playSpeed = 2f;

    // Reference to the battle button.
    public Button SkipButton;
    public Button SpeedButton;


    public GameObject CustomSpellPrefab;

    // Reference to the AI player that the human player shall battle against.
    public GameObject aiPlayerPrefab;

    public bool PlayCampaign = false;

    private StandartPlayer battlePlayer;

    /// <summary>
    /// Fallback target of GetSquad for opponent records that match no regular squad, and the reason
    /// the animations pick a larger punch for it.
    /// </summary>
    public BoardSquad BossSquad;

    private BattleData BattleData;

    public BaseScene scene;

    /// <summary>
    /// Kept so StopBattle can stop this exact enumerator; a fresh MainBattle() call would be a
    /// different object and stopping it would leave the running replay going.
    /// </summary>
    public IEnumerator mainCourutine;

    private List<Army> armies;

    private static BattleScene instance;



    // Start is called before the first frame update
    public void Start()
    {   
        // The loaded battle is the one Instance returns.
        instance = this;

        // Load the game configuration at runtime
        Player.Instance.config.LoadGameConfigurationAtRuntime();

        // The config must be loaded first because its staticDataGetters are handed to the scene
        // here.
        scene = GameController.Instance.scene;
        scene.SceneData = Player.Instance.config.staticDataGetters;

        // BattleData has to be set before PrepareArmies and MainBattle, which both read it.
        BattleData = GameController.Instance.BattleStarter.CurrentBattle.BattleData;
        
        PrepareArmies(BattleData);

        mainCourutine = MainBattle();

        StartCoroutine(mainCourutine);
    }

    public static BattleScene Instance
    {
        get
        {
            // Gives the loaded battle if Start has run, otherwise a component on a new GameObject
            // named BattleManager.
            return instance ?? new GameObject("BattleManager").AddComponent<BattleScene>();
        }
    }

    public IEnumerator TestEffects()
    {
        // Loops forever, logging every five seconds until its coroutine is stopped.
        while(true)
        {
            yield return new WaitForSeconds(5);

            Debug.Log("EFFECT!");
        }
    }
    public IEnumerator MainBattle()
    {
        // Clearing listeners first keeps a repeated call from wiring SkipBattle twice.
        SkipButton.onClick.RemoveAllListeners();
        SkipButton.onClick.AddListener(SkipBattle);
        SkipButton.gameObject.SetActive(true);
         

        foreach (var turn in BattleData.Battle.Turns)
        {
            {
                // The popup callback replaces this value; the null check below covers a callback
                // that hands back null.
                Popup turnPopup = new Popup();
                // Turn 0 and turns without actions get no banner; with playSpeed 2 a banner stays
                // up about 0.33 s.
                if (turn.Turn > 0 && turn.Actions.Count > 0)
                {
                    yield return new WaitForSeconds(playSpeed / 6);

                    scene.OpenPopup<PopupLoading>("PopupTurnStart", (popup) =>
                    {
                        popup.text.text = $"Turn {turn.Turn}";
                        turnPopup = popup;
                    });
                    
                    yield return new WaitForSeconds(playSpeed/6);

                    if(turnPopup != null)
                    {
                        turnPopup.Close();
                    }
                }
            }


            // All recorded squad states are applied before the actions, so every turn starts from
            // the state in the data.
            foreach (var playerState in turn.PlayerState)
            {
                UpdateSquadParameters(playerState);
            }
            foreach (var playerState in turn.OpponentState)
            {
                UpdateSquadParameters(playerState);
            }

            yield return new WaitForSeconds(playSpeed/6);


            
                

            foreach (var action in turn.Actions)
            {

                DoAction(action);

                // Abilities get a short pause because their visuals are updated in place at once,
                // while attacks and casts run tweens that need about 0.8 playSpeed to play.
                if (action.Action == BattleAction.ABILITY)
                {
                    yield return new WaitForSeconds(playSpeed/6);
                }
                else
                {
                    yield return new WaitForSeconds(playSpeed * 0.8f);
                }
            }
        }



        // Finish Battle


        {
            // Reached only when every turn has been replayed; skipping opens the same popup from
            // SkipBattle instead.
            scene.OpenPopup<PopupFinishBattle>("PopupFinishBattle", (popup) =>
            {
                popup.PopulateWithInfo(BattleData.RewardsForBattle, BattleData.IsWin);
            });
        }
        
    }

    void SkipBattle()
    {
        // The finish popup opens at once while StopBattle runs next to it, so the board settles
        // behind the popup.
        this.StartCoroutine(StopBattle());

        {
            scene.OpenPopup<PopupFinishBattle>("PopupFinishBattle", (popup) =>
            {
                popup.PopulateWithInfo(BattleData.RewardsForBattle, BattleData.IsWin);
            });
        }
    }

    IEnumerator StopBattle()
    {
        // Last throws if Turns is empty.
        BdataTurn turn = BattleData.Battle.Turns.Last();

        StopCoroutine(mainCourutine);
        // Tweens already playing are not tied to the coroutine; the wait of playSpeed / 4 (0.5 s
        // at the default) lets them end before the final states overwrite the stats.
        yield return new WaitForSeconds(playSpeed / 4);


        foreach (var playerState in turn.PlayerState)
        {
            UpdateSquadParameters(playerState);
        }
        foreach (var playerState in turn.OpponentState)
        {
            UpdateSquadParameters(playerState);
        }
    }
    void DoAction(BDataAction action)
    {
        Debug.Log($"{action.Action}");

        // Actions of any other kind are only logged.
        switch (action.Action)
        {
            
            case BattleAction.ABILITY:

                BoardSquad squad = GetSquad(action.Source);
                // Finds the combo icon whose ability id matches; if none matches the ?. below
                // skips the animation but the stats are still updated.
                var comboIcon = squad.Combos.Find(x =>
                {
                    return x.Abillity.Id == action.AbilityID;
                });

                comboIcon?.OnAbilityUsing();

                UpdateSquadParameters(action.Source);


                // Every target of every effect gets its recorded state, with no per-target
                // animation.
                foreach (var targetEffect in action.AbilityEffects)
                {
                    foreach (var target in targetEffect.Targets)
                    {
                        UpdateSquadParameters(target);
                    }
                }

                break;

            case BattleAction.SQUAD_ATTACK:

                // One attack animation starts per target, all in the same frame, so several
                // targets are hit together.
                foreach (var target in action.Targets)
                {
                    SquadUnderAttack(action.Source, target);
                }

                break;

            case BattleAction.SQUAD_EFFECT:
                SquadUnderEffect(action.Source);
                break;
            case BattleAction.CARD:
                SpellCast(action, action.Card);
                break;
        }
    }


    BoardSquad GetSquad(BDataSquad data)
    {
        // A player record with no matching squad gives null, and callers then fail when they use
        // it.
        if (data.Army == BattleArmy.PLAYER)
        {
            return PlayerSquads.Find(x => x.Squad.squadNumber == data.Squad);
        }
        else
        {
            // An opponent number with no regular squad, such as the boss's number above 3,
            // resolves to BossSquad.
            return OpponentSquads.Find(x => x.Squad.squadNumber == data.Squad) ?? BossSquad;
        }
    }
    /// <summary>
    /// Animates casting the card at cardIndex in the source squad's Cards, which throws if the
    /// index is out of range. The card preview grows, a projectile flies to each target, target
    /// stats are refreshed and the card icon jumps back to where it started.
    /// </summary>
    public void SpellCast(BDataAction action, int cardIndex)
    {
        BoardSquad squad = GetSquad(action.Source);


        // Maps each target view to its optional hit effect prefab; Dictionary.Add throws if two
        // targets resolve to the same view, for example two unmatched opponent numbers that both
        // fall back to BossSquad.
        Dictionary<BoardSquad, GameObject> targets = new Dictionary<BoardSquad, GameObject>();

        // Fill the TargetList

        foreach (var target in action.Targets)
        {
            GameObject additionalEffect = GetAdditionalEffect(target.EffectType);

            targets.Add(GetSquad(target), additionalEffect);
        }

        // card preview

        GameObject CardPreview = UnityEngine.Object.Instantiate(CardPreviewPrefab, squad.SpellStartPoint.position, Quaternion.identity, squad.transform.parent);
        // Starts at zero scale so the sequence below can grow it into view.
        CardPreview.transform.localScale = Vector3.zero;
        var cardView = CardPreview.GetComponent<CardView>();


        var cardIcon = squad.Cards[cardIndex];

        Debug.Log($"Card index {cardIndex} Name {cardIcon.card.Name}");


        if (cardView != null)
        {
            cardView.PopulateWithInfo(cardIcon.card);
        }

        DG.Tweening.Sequence se;

        // Saved so the icon can be returned to its exact place and size once the cast ends.
        var startPos = cardIcon.transform.position;
        var startScale = cardIcon.transform.localScale;

        squad.SetHighlightingEnabled(true);
        cardIcon.SetHighlightingEnabled(true);

        se = DOTween.Sequence();
        // The boss skips the enlarged preview and icon jump, so its cast goes straight to the
        // projectiles. With playSpeed 2 the non-boss preview grows to 5.5 in 0.2 s while the icon
        // shrinks over 0.25 s.
        if (squad != BossSquad)
        {
            se.Append(CardPreview.transform.DOScale(Vector3.one * 5.5f, playSpeed / 10f));
            se.Join(cardIcon.transform.DOJump(squad.SpellStartPoint.position, 2f, 1, playSpeed / 10f));
            se.Join(cardIcon.transform.DOScale(Vector3.zero, playSpeed / 8));
        }

        // Fires once the opening tweens end; each projectile runs in its own sequence, so the main
        // sequence goes on shrinking the preview while they fly.
        se.AppendCallback(delegate
        {
            foreach (var target in targets.Keys)
            {

                GameObject bullet = UnityEngine.Object.Instantiate(BaseSpellPrefab, CardPreview.transform.position, Quaternion.identity, squad.SpellStartPoint);

                bullet.transform.LookAt(target.DmgRecievpoint.position);

                Sequence s;

                s = DOTween.Sequence();
                // With playSpeed 2 the projectile reaches the hit point in about 0.29 s.
                s.Append(bullet.transform.DOMove(target.DmgRecievpoint.position, playSpeed / 7f));

                s.AppendCallback(delegate
                    {
                        UnityEngine.Object.DestroyImmediate(bullet);

                        // A null prefab from GetAdditionalEffect means the hit shows no extra
                        // effect.
                        if (targets[target] != null)
                        {
                            Instantiate(targets[target], target.DmgRecievpoint, false);
                        }
                    }
                );
                if (target == BossSquad)
                {
                    s.Join(target.transform.DOPunchScale(new Vector3(-3, -4, 1), playSpeed / 4, 2, 1f));
                }
                else
                {
                    // Appended so a regular squad recoils only after the projectile lands.
                    s.Append(target.transform.DOPunchScale(new Vector3(-2, -2, 1), playSpeed / 4, 2, 1f));
                }

                s.Play();
            }

            // Target stats change when the projectiles are fired, not when they land.
            foreach (var target in action.Targets)
            {
                UpdateSquadParameters(target);
            }
        });

        if (squad != BossSquad)
        {
            se.Append(CardPreview.transform.DOScale(Vector3.one * 0.45f, playSpeed / 6f));
        }
        // The icon's return jump over playSpeed / 4 outlasts the preview shrink, so OnComplete
        // waits for the icon.
        se.Append(CardPreview.transform.DOScale(Vector3.zero, playSpeed / 10f));
        se.Join(cardIcon.transform.DOJump(startPos, 2f, 1, playSpeed / 4));
        se.Join(cardIcon.transform.DOScale(startScale, playSpeed / 6));
            
        // The source is refreshed last, after the cast, so its own changes show when the card is
        // back.
        se.OnComplete(delegate
        {
            UpdateSquadParameters(action.Source);
            Destroy(CardPreview);

            squad.SetHighlightingEnabled(false);
            cardIcon.SetHighlightingEnabled(false);
        });

        se.Play();
    }
    /// <summary>
    /// Plays a recoil on a squad hit by a lasting effect and applies its recorded state once the
    /// recoil ends, with the squad and all its cards highlighted meanwhile.
    /// </summary>
    private void SquadUnderEffect(BDataSquadState squad)
    {
        BoardSquad squadView = GetSquad(squad);

        // Highligting True for all objects

        squadView.SetHighlightingEnabled(true);

        foreach (var card in squadView.Cards)
        {
            card.SetHighlightingEnabled(true);
        }

        Sequence s;

        s = DOTween.Sequence();

        // The boss gets a larger, taller punch to match its bigger graphic.
        if (squadView == BossSquad)
        {
            s.Join(squadView.transform.DOPunchScale(new Vector3(-3, -4, 1), playSpeed / 3f, 2, 1f));
        }
        else
        {
            s.Join(squadView.transform.DOPunchScale(new Vector3(-2, -2, 1), playSpeed / 3f, 2, 1f));
        }

        s.OnComplete(delegate
        {
            UpdateSquadParameters(squad);
            squadView.SetHighlightingEnabled(false);

            foreach (var card in squadView.Cards)
            {
                card.SetHighlightingEnabled(false);
            }
        });
        s.Play();
    }

    /// <summary>
    /// Animates one attack: the attacker hops in place while the target recoils, the target's new
    /// stats appear when the sequence starts and the attacker's when it ends.
    /// </summary>
    public void SquadUnderAttack(BDataSquadState source, BDataTarget targetData)
    {
        BoardSquad attaker = GetSquad(source);
        BoardSquad target = GetSquad(targetData);


        attaker.SetHighlightingEnabled(true);


        foreach (var card in attaker.Cards)
        {
            card.SetHighlightingEnabled(true);
        }

        // Local position is used so the hop lands back on the same spot in its parent slot.
        Vector3 startPos = attaker.transform.localPosition;

        Sequence se;

        se = DOTween.Sequence();

        // A negative jump power curves the opponent's hop downward and a positive one curves the
        // player's upward; with playSpeed 2 the hop lasts about 0.33 s.
        if (attaker.Squad.Army == BattleArmy.OPPONENT) 
        {
                se.Append(attaker.transform.DOLocalJump(startPos, -17, 1, playSpeed / 6));
        }
        else
        {
                se.Append(attaker.transform.DOLocalJump(startPos, 17, 1, playSpeed / 6));
        }


        // Target stats change as the hop begins, before the recoil plays.
        se.OnStart(delegate
        {
            UpdateSquadParameters(targetData);
        });

        // The recoil is joined, so it runs at the same time as the hop.
        if (target == BossSquad)
        {
            se.Join(target.transform.DOPunchScale(new Vector3(-3, -4, 1), playSpeed / 3f, 2, 1f));
        }
        else
        {
            se.Join(target.transform.DOPunchScale(new Vector3(-2, -2, 1), playSpeed / 3f, 2, 1f));
        }

        se.OnComplete(delegate
            {
                attaker.SetHighlightingEnabled(false);

                foreach (var card in attaker.Cards)
                {
                    card.SetHighlightingEnabled(false);
                }

                UpdateSquadParameters(source);
            }
        );


        // Spawned under the hit point with worldPositionStays false, so it keeps the prefab's
        // local offsets relative to that point.
        Instantiate(DamageEffectPrefab, target.DmgRecievpoint, false);

        se.Play();
    }

    /// <summary>
    /// Copies one recorded squad state onto its RuntimeSquad, found by squad number and army; no
    /// match gives null and the stat writes throw. This takes both BDataSquadState and BDataTarget,
    /// so either kind of record can be applied.
    /// </summary>
    void UpdateSquadParameters(BDataSquad squad)
    {
        RuntimeSquad squadData = Squads.Find(x => x.squadNumber == squad.Squad && x.Army == squad.Army);

        squadData.namedStats["ATTACK"].maxValue = squad.MaxAttack;
        squadData.namedStats["HEALTH"].maxValue = squad.MaxHealth;

        squadData.namedStats["ATTACK"].baseValue = squad.Attack;
        squadData.namedStats["HEALTH"].baseValue = squad.Health;
        // Effects and chances only exist on full squad states; a null Chances leaves the previous
        // chances in place.
        if (squad is BDataSquadState stateSquad)
        {
            squadData.UpdateEffects(stateSquad.Effects);

            if (stateSquad.Chances != null)
            {
                squadData.UpdateChances(stateSquad.Chances);
            }
        }
    }

    /// <summary>
    /// Parses JSON text into T with the shared serializer; AssertSuccessWithoutWarnings throws on a
    /// failed or warned result, and a result of another type comes back as null.
    /// </summary>
    private T LoadJSONString<T>(string json) where T : class
    {
        fsData jsonData = fsJsonParser.Parse(json);

        object deserialized = null;
        serializer.TryDeserialize(jsonData, typeof(T), ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized as T;
    }
   
    /// <summary>
    /// Loads in the two armies, stored in a battle data file.
    /// </summary>
    /// <param name="battleData"></param>
    public void PrepareArmies(BattleData battleData)
    {
        // The lookup gives a sprite and material pair; a null sprite keeps the current background,
        // while the material is always replaced.
        var back = GameController.Instance.graphics.GetBackGroundImage(battleData.Back);

        // Background
        if (back != null)
        {
            Background.sprite = back.Item1 ?? Background.sprite;
            Background.material = back.Item2;
        }

        PlayerSquads = new List<BoardSquad>();
        OpponentSquads = new List<BoardSquad>();

        // Player Squads

        foreach (var squad in battleData.Armies.Player)
        {
            RuntimeSquad playerSquad = new RuntimeSquad(squad);

            var startNumber = squad.Squad;

            // Slots are found by name, so squad 2 goes to "PlayerBoard/SquadPosition 2"; a missing
            // slot gives null and the log line below throws.
            GameObject position = GameObject.Find($"PlayerBoard/SquadPosition {startNumber}");

            Debug.Log(position.transform.name);
            AddSquadOnBattleField(playerSquad, position);
            Squads.Add(playerSquad);
        }

        // Opponent Squads

        foreach (var squad in battleData.Armies.Opponent)
        {

            RuntimeSquad opponentSquad = new RuntimeSquad(squad);


            var startNumber = squad.Squad;

            GameObject position;

            // The boss branch below replaces this lookup, so a boss needs no numbered slot.
            position = GameObject.Find($"OpponentBoard/SquadPosition {startNumber}");

            // A squad number greater than three marks the opponent's boss,
            // which is placed on the battlefield canvas.

            if (squad.Squad > 3)
            {
                position = GameObject.Find("BattlefieldCanvas");

                AddBossOnBattleField(opponentSquad, position);
                Squads.Add(opponentSquad);
            }
            else
            {
                AddOpponentSquadOnBattleField(opponentSquad, position);
                Squads.Add(opponentSquad);
            }
            
            Debug.Log(position.transform.name);
        }
    }

    public void AddSquadOnBattleField(RuntimeSquad squad, GameObject position)
    {
        var boardSquad = Instantiate(boardSquadPrefab);
        // Parenting through the transform keeps world position; anchoredPosition3D below then sets
        // the final place inside the slot.
        boardSquad.transform.parent = position.transform;

        // Narrow screens such as 4:3 (≈1.33) get a 0.75 scale, wide ones such as 19.5:9 (≈2.17)
        // get 1.1, and 16:9 (≈1.78) keeps the prefab scale with a y offset of -14.
        if(camera.aspect < 1.5f)
        {
            boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -15, -1);
            boardSquad.transform.localScale = boardSquad.transform.localScale * 0.75f;
        }
        else if(camera.aspect > 1.9f)
        {
            boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -13, -1);
            boardSquad.transform.localScale = boardSquad.transform.localScale * 1.1f;
        }
        else
        {
            boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -14, -1);
        }

        var boardSquadView = boardSquad.GetComponent<BoardSquad>();
        boardSquadView.PrepareForBattle(squad);
        PlayerSquads.Add(boardSquadView);
    }

    public void AddOpponentSquadOnBattleField(RuntimeSquad squad, GameObject position)
    {
        var boardSquad = Instantiate(OpponentSquadPrefab);
        boardSquad.transform.parent = position.transform;


        // Same aspect bands as the player side, with the y offsets flipped to positive.
        if (camera.aspect < 1.5f)
        {
            boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 16, -1);
            boardSquad.transform.localScale = boardSquad.transform.localScale * 0.75f;
        }
        else if(camera.aspect > 1.9f)
        {
            boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 13, -1);
            boardSquad.transform.localScale = boardSquad.transform.localScale * 1.1f;
        }
        else
        {
            boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 14, -1);
        }

        var boardSquadView = boardSquad.GetComponent<BoardSquad>();

        boardSquadView.PrepareForBattle(squad);
        OpponentSquads.Add(boardSquadView);
    }

    public void AddBossOnBattleField(RuntimeSquad squad, GameObject position)
    {
        // The boss graphic is chosen by the first member's graphic part name, so squadMembers must
        // not be empty.
        var graphicName = squad.squadMembers[0].graphicPartName;

        var bossSprite = GameController.Instance.graphics.GetBossFull(graphicName);

        // Override Prefab for graphics;
        if (bossSprite != null)
        {
            // The field itself is replaced, so the same prefab stays in use for later bosses
            // unless another lookup succeeds.
            BossPrefab = bossSprite.Item1;
        }

        var boardSquad = Instantiate(BossPrefab, position.transform);
        boardSquad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -1);

        // Searched in children because the boss prefab wraps its BoardSquad in other objects.
        var boardSquadView = boardSquad.GetComponentInChildren<BoardSquad>();

        boardSquadView.PrepareForBattle(squad);
        if (bossSprite != null)
        {

            boardSquadView.BodySprite.sprite = bossSprite.Item2;
            boardSquadView.BodySprite.material = bossSprite.Item3;
        }

        // Boss cards are hidden, but SpellCast still moves them.
        foreach (var item in boardSquadView.Cards)
        {
            item.gameObject.SetActive(false);
        }

        // Set last so GetSquad sends unmatched opponent numbers here.
        BossSquad = boardSquadView;
    }
    // Player loader

    public bool BattleLoader()
    {
        var recruitmentFile = Resources.Load<TextAsset>("Recruitment");
        Debug.Log(recruitmentFile.text);

        fsData battleJson = fsJsonParser.Parse(recruitmentFile.text);

        var battleDictionary = battleJson.AsDictionary;

        // Returns true only when the "Success" and "Armies" keys are both present; the recruitment
        // list is read from the "RecrtuitmentTypes" key.
        if(battleDictionary.ContainsKey("Success") && battleDictionary.ContainsKey("Armies"))
        {
            object deserializedData = null;
            battleDictionary.TryGetValue("RecrtuitmentTypes", out fsData playerArmy);
            serializer.TryDeserialize(playerArmy, typeof(List<Pack>), ref deserializedData).AssertSuccessWithoutWarnings();


            return true;

        }


        return false;
    }

    /// <summary>
    /// One serializer is shared by LoadJSONString and all the loaders in this class.
    /// </summary>
    private FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();
    public void ArmyLoader(string armiesPath)
    {
        // A missing file only logs and leaves armies as it was.
        if (File.Exists(armiesPath))
        {
            // Взятие строки из файла
            StreamReader reader = new StreamReader(armiesPath);
            string fileString = reader.ReadToEnd();

            fsData armyJson = fsJsonParser.Parse(fileString);

            object deserializedData = null;
            serializer.TryDeserialize(armyJson, typeof(List<Army>), ref deserializedData).AssertSuccessWithoutWarnings();
            reader.Close();

            // armies becomes null if the JSON holds something other than a list of armies.
            armies = deserializedData as List<Army>;
            Debug.Log("Armys Loaded");
        }
        else
        {
            Debug.Log("Couldnt find source json file in " + armiesPath);
        }
    }
    public void Player_ArmyLoader()
    {
        // Путь, по которому записан ресурс игрока
        string armiesPath = Application.persistentDataPath + "/armies.json";

        // Загружаем список армий
        ArmyLoader(armiesPath);

        if (armies != null && armies.Count > 0)
        {
            // PlayerPrefs.GetInt gives 0 when the key is unset. A stored index outside the list is
            // reset: with 3 armies, a stored 5 becomes 0, while 2 is written back unchanged.
            currentArmyIndex = PlayerPrefs.GetInt("default_deck");
            if (currentArmyIndex < armies.Count)
            {
                PlayerPrefs.SetInt("default_deck", currentArmyIndex);
            }
            else
            {
                PlayerPrefs.SetInt("default_deck", 0);
            }
        }
    }
    int currentArmyIndex;

    // Campaign loader
    public void CampaignAI_ArmyLoader(string AIarmiesPath, int currentArmyIndex)
    {
        // A null path falls back to ArmyLoader on a fixed file path; any other path is read as a
        // Resources text asset.
        if (AIarmiesPath != null)
        {
            // Взятие строки из файла
            string fileString = Resources.Load<TextAsset>(AIarmiesPath).text;

            fsData armyJson = fsJsonParser.Parse(fileString);

            object deserializedData = null;
            serializer.TryDeserialize(armyJson, typeof(List<Army>), ref deserializedData).AssertSuccessWithoutWarnings();

            
            armies = deserializedData as List<Army>;

            Debug.Log($"Loaded {armies.Count}Armys from json {armyJson}");
        }
        else
        {
            ArmyLoader("/CCGKit/Demo/Resources/AI_Armys/AIarmies.json");
        }

        if (armies != null && armies.Count > 0)
        {
            // Uses the parameter, not the field of the same name; with 4 armies an index of 4 or
            // more stores 0 under default_ai_deck.
            if (currentArmyIndex < armies.Count)
            {
                PlayerPrefs.SetInt("default_ai_deck", currentArmyIndex);
            }
            else
            {
                PlayerPrefs.SetInt("default_ai_deck", 0);
            }
        }
        Debug.Log($"AI Army Loaded");
        // The ?. and ?? cover armies still being null when loading failed.
        Debug.Log($"Count of deks is {armies?.Count ?? 0}");
    }

    private int currentAIArmyIndex;

    /// <summary>
    /// Picks the hit effect prefab for a spell target from Resources/Effects/BattleEffects;
    /// INCREASE_HEALTH and REDUCE_DAMAGE share "Shield", and all other effects ask for "NoEFFECT".
    /// </summary>
    GameObject GetAdditionalEffect(BattleEffects effect)
    {   
        string path = "NoEFFECT";

        switch (effect)
        {
            case BattleEffects.HEAL:
                path = "Healing";
                break;
            case BattleEffects.INCREASE_ATTACK:
                path = "AttackBuff";
                break;
            case BattleEffects.DECREASE_ATTACK:
                path = "AttackDebuff";
                break;
            case BattleEffects.INCREASE_HEALTH:
                path = "Shield";
                break;
            case BattleEffects.REDUCE_DAMAGE:
                path = "Shield";
                break;
            case BattleEffects.STUN:
                path = "Sleep";
                break;
            case BattleEffects.DAMAGE:
                path = "MagicHit";
                break;
            case BattleEffects.MAGIC_TRAP:
                path = "MagicTrap";
                break;

            case BattleEffects.INCREASE_MAX_HEALTH:
            case BattleEffects.DECREASE_HEALTH:
            case BattleEffects.INCREASE_CHANCE:
            case BattleEffects.DECREASE_CHANCE:
            case BattleEffects.EVADE:
            case BattleEffects.INCREASE_HEAL_RATE:
            case BattleEffects.INSTANT_KILL:
            case BattleEffects.REVIVAL:
            case BattleEffects.DEATH:
            case BattleEffects.FROZEN:
            case BattleEffects.CHILLED:
            case BattleEffects.SILENCED:
            case BattleEffects.MIRROR:
            case BattleEffects.LEVEL_UP:
            case BattleEffects.PROVOKE:
            case BattleEffects.DIVIDE:
            case BattleEffects.BAN_HEAL:
            case BattleEffects.DAMAGE_OVER_TIME:
            case BattleEffects.PURITY:
            case BattleEffects.SADNESS:
            case BattleEffects.DEEP_PURITY:
            case BattleEffects.DEEP_SADNESS:
            case BattleEffects.DIZZY:
            case BattleEffects.UPDATE_ARMIES_PARAM:
            default:
                path = "NoEFFECT";
                break;
        }

        // Resources.Load gives null when no prefab has that name, and SpellCast then spawns
        // nothing for that target.
        return Resources.Load<GameObject>("Effects/BattleEffects/" + path);
    }
}
