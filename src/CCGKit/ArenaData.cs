/*
 * Serializable data classes for the arena screens, covering what the client sends and what it
 * receives. ShowArenasResponse carries a list of ArenaData, and ArenaRefreshRespone carries a
 * single one. Each ArenaData nests the player's ArenaPlayerState, which holds the enemy list and
 * the nearest reward, and an ArenaRewards block. ArenaBattleRequest, ArenaRequest and
 * ArenaRefreshRequest are the outgoing shapes. PowerReward and PositionReward both inherit the
 * Rewards list from ArenaReward. PowerReward adds a Count, and PositionReward adds a positionMin
 * and positionMax pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    [Serializable]
    public class ArenaData{
        public int ArenaID;
        public bool IsPast;
        public string ArenaName;
        public string ArenaDescription;
        public int ArenaMembersCount;
        public string BestPrizeCardTypeID;
        public string BestPrizeGraphicPart;
        public bool BattleForTickets;
        public bool BattleForPremium;
        public string BattleForItem;
        public int BattleCost;
        public long RemainingTime;
        public bool GuildArena;
        public int MinLevel;
        public int MaxLevel;
        public int MinCardRarity;
        public int MaxCardrarity;
        public int RefreshCost;
        public int SeriesBonusPurchaseID;
        public int SeriesBonusPurchaseCost;
        public ArenaPlayerState PlayerState;
        public ArenaRewards Rewards;
        public List<LeadBordMember> Members;

    }

    [Serializable]
    public class ShowArenasResponse : BaseResponse
    {
        /// <summary>
        /// Holds one ArenaData entry per arena in the response. Each entry carries its own player
        /// state and rewards.
        /// </summary>
        public List<ArenaData> Arenas;
    }

    /// <summary>
    /// <para>Arena battle request.</para>
    /// Data sent to the server to start arena battle.
    /// </summary>
    [Serializable]
    public class ArenaBattleRequest : BattleRequest
    {
        /// <summary>
        /// <para>ArenaID.</para>
        /// The id of arena in which the battle occurred.
        /// </summary>
        public int arenaID;
        /// <summary>
        /// <para>ArenaEnemyRank.</para>
        /// The place of opponent was in the table of the arena
        /// </summary>
        public int arenaEnemyRank;
    }
    [Serializable]
    public class ArenaRequest : SimpleData
    {
        /// <summary>
        /// Both lists start empty rather than null. A request built without touching them still
        /// serializes two empty arrays.
        /// </summary>
        public List<int> includes= new List<int>();
        public List<int> excludes=new List<int>();
    }
    [Serializable]
    public class ArenaPlayerState
    {
        public bool Participate;
        public int Power;
        public int Place;
        public bool CanPay;
        public int ItemsCount;
        public int Wins;
        public int Losses;
        public int BlessedRemainingTime;
        public int Series;
        public int SeriesBonusItemCount;
        public bool SeriesBonusActivated;
        public int SeriesBonusExpiredAt;
        public int SeriesBonusRemainingTime;
        public int SeriesBonus;
        public ArenaNearestReward NearestReward;
        /// <summary>
        /// Holds the opponents offered to this player in the arena.
        /// ArenaBattleRequest.arenaEnemyRank identifies a chosen opponent by rank.
        /// </summary>
        public List<Enemy> Enemies;
    }
    [Serializable]
    public class Enemy{
        public string Name;
        public string Image;
        public int ImagePath;
        public string Type;
        public int Id;
        public EnemyState State;
        public int Attack;
        public int Health;
        public int powerForWin;
        public int Rank;
    }
    [Serializable]
    public class ArenaNearestReward
    {
        //Count of times to get the need award
        public int Count;
        public List<ResourceData> Rewards;
    }
    [Serializable]
    public class ArenaRewards
    {
        public BestCard BestPrize;
        public List<PowerReward> PowerRewards;
        public List<PositionReward> PositionRewards;
    }
    [Serializable]
    public class ArenaRefreshRespone : BaseResponse
    {
        /// <summary>
        /// Contains a single arena rather than a list. It is the answer to ArenaRefreshRequest.
        /// </summary>
        public ArenaData Arena;
    }
    [Serializable]
    public class ArenaRefreshRequest : SimpleData
    {
        public int arenaID;
        /// <summary>
        /// Is sent back exactly as set. It pairs with ArenaData.IsPast on the arena that is being
        /// refreshed.
        /// </summary>
        public bool isPast;
    }
    [Serializable]
    public class BestCard
    {
        public int CardTypeID;
    }
    [Serializable]
    public class ArenaReward
    {
        public List<ResourceData> Rewards;
    }
    [Serializable]
    public class PowerReward: ArenaReward
    {
        public int Count;
    }
    [Serializable]

    public class PositionReward : ArenaReward
    {
        /// <summary>
        /// Together with positionMax, this gives the range of places that the inherited Rewards
        /// apply to.
        /// </summary>
        public int positionMin;
        public int positionMax;
    }
}
