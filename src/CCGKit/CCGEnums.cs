using UnityEngine;

namespace CCGKit
{
	/// <summary>
	/// Describes possible battle actions.
	/// </summary>
	public enum BattleAction { NODE, SQUAD_ATTACK, ABILITY, CARD, CARD_CHANCES, SQUAD_EFFECT }

	/// <summary>
	/// Describes possible battle effects.
	/// </summary>
	public enum BattleEffects { INCREASE_ATTACK, DECREASE_ATTACK, INCREASE_HEALTH, INCREASE_MAX_HEALTH, DECREASE_HEALTH,
                                INCREASE_CHANCE, DECREASE_CHANCE, REDUCE_DAMAGE, EVADE, STUN,
							    INCREASE_HEAL_RATE, HEAL, INSTANT_KILL, REVIVAL, DAMAGE, DEATH, FROZEN,
							    CHILLED, SILENCED, MIRROR, MAGIC_TRAP, LEVEL_UP, PROVOKE, DIVIDE, BAN_HEAL,
                                /// <summary>
                                /// Add new effects after UPDATE_ARMIES_PARAM, since inserting
                                /// earlier shifts every later member's implicit number.
                                /// </summary>
                                DAMAGE_OVER_TIME, PURITY, SADNESS, DEEP_PURITY, DEEP_SADNESS, DIZZY, UPDATE_ARMIES_PARAM };

	/// <summary>
	/// Describes possbile battle armies.
	/// </summary>
	public enum BattleArmy { NODE, PLAYER, OPPONENT };

	/// <summary>
	/// Game activities a player can take part in, numbered from Journey as 0 to Game22 as 4.
	/// </summary>
	public enum ActivityType { Journey, Arena, Guild, Ship, Game22 };

    /// <summary>
    /// Describes possbile battle states;
    /// </summary>
    public enum EnemyState { NEW, WIN, LOSE};

    /// <summary>
    /// Resourcess type
    /// </summary>
    public enum ResourceType { OLD, DUST, CARD, CURRENCY, BOX, STAT_MODIFIERS };

}
