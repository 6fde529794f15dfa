using System.Collections.Generic;
using UnityEngine;
using CCGKit;

using FullSerializer;

/// <summary>
/// Holds the per-battle selection and preview state for the player, kept as a single instance.
/// </summary>
public class StandartPlayer : MonoBehaviour
{
    private static StandartPlayer instance;

    [SerializeField]
    private GameObject boardSquadViewPrefab;

    [SerializeField]
    private GameObject cardIconPrefab;

    // The following fields are effectively private and hold state related to the battle flow.

    // A reference to card view of the currently selected creature in the player's squad.
    protected BoardSquad currentCreature;

    // A reference to the card view of the currently selected spell card.
    protected CardView currentSpellCard;

    // Accumulated time passed since the start of the battle.
    protected float accTime;

    // Accumulated time passed since the start showing the info popups
    protected float secsAccTime;

    // Whether or not a card is currently selected.
    public bool isCardSelected = false;

    // The game object holding the currently rendered card preview, if any.
    protected GameObject currentCardPreview;

    // Whether or not the card preview is set to display.
    protected bool isPreviewActive;

    // The Id of the currently previewed card.
    protected int currentPreviewedCardId;

    // A reference to the coroutine responsible for hiding and showing card previews.
    protected Coroutine createPreviewCoroutine;

    /// <summary>
    /// Returns the current instance of the manager if it exists, otherwise creates it and returns it.
    /// </summary>
    public static StandartPlayer Instance
    {
        get
        {
            // A component created here becomes the instance, so later reads share it.
            return instance ??= new GameObject("BattlePlayer").AddComponent<StandartPlayer>();
        }
    }

    /// <summary>
    /// Performs basic initialization setting the current instance.
    /// </summary>
    public void Initialize()
    {
        // A second StandartPlayer destroys its own GameObject, so only the first one to initialize
        // survives.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }


    protected List<BoardSquad> playerBoardSquads = new List<BoardSquad>();
    protected List<BoardSquad> opponentBoardSquads = new List<BoardSquad>();

    private FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();
}
