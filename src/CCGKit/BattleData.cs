/*
 * Serializable shape of a battle result sent by the server. It holds the outcome, the squads of
 * both armies, a turn list, the updated arena player state and the rewards for the battle. Each
 * turn holds squad states for both sides and a list of actions. Each action names its source army,
 * squad and card, and lists its targets and ability effects, where each effect has its own
 * targets. Squad records build on each other through inheritance. BDataSquadState adds active
 * effects and chances to BDataSquad, and BDataTarget adds an effect type and value on top of that.
 * As a result, every target carries a full squad snapshot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    [Serializable]
    public class BattleData : BaseResponse
    {
        public string Back;
        public bool IsWin;
        public BDataArmies Armies;
        public DDataBattle Battle;
        public ArenaPlayerState PlayerState;
        public List<ResourceData> RewardsForBattle;
    }

    [Serializable]
    public class BDataArmies
    {
        public List<BDataSquad> Player;
        public List<BDataSquad> Opponent;
    }

    [Serializable]
    public class DDataBattle
    {
        public List<BdataTurn> Turns;
    }

    [Serializable]
    public class BDataSquad
    {
        public BattleArmy Army;
        /// <summary>
        /// The squad number within its army. BDataAction.SourceSquad refers to squads by the same
        /// kind of int.
        /// </summary>
        public int Squad;
        public int Attack;
        public int Health;
        public int MaxAttack;
        public int MaxHealth;
        public List<UniqueCardData> Cards;
        public List<int> Abilities;
    }

    [Serializable]
    public class BDataCard
    {
        public int Position;
        public int CardType;
        public int CardPath;
        public int CardEvolution;
    }

    [Serializable]
    public class BdataTurn
    {
        public int Turn;
        public List<BDataSquadState> PlayerState;
        public List<BDataSquadState> OpponentState;
        public List<BDataAction> Actions;
    }

    [Serializable]
    public class BDataAction
    {
        public BattleAction Action;
        public BattleArmy SourceArmy;
        public int SourceSquad;
        public int Card;
        public BDataSquadState Source;
        public List<BDataTarget> Targets;
        public int AbilityID;
        public List<BDataAbilityEffect> AbilityEffects;
    }

    [Serializable]
    public class BDataSquadState : BDataSquad
    {
        public List<BattleEffect> Effects;
        public List<int> Chances;
    }

    [Serializable]
    public class BDataTarget : BDataSquadState
    {
        public BattleEffects EffectType;
        /// <summary>
        /// A float, unlike the int attack and health values in the inherited squad fields.
        /// </summary>
        public float EffectValue;
    }

    [Serializable]
    public class BDataAbilityEffect
    {
        public BattleEffects Type;
        public List<BDataTarget> Targets;
    }

    [Serializable]
    public class BattleEffect
    {
        public BattleEffects Effect;
        public bool IsPermanent;
    }
}
