/*
 * Client model of one arena, built from ArenaData and later refreshed by UpdateArenaData. The
 * constructor copies the arena settings, creates its countdown timer and a
 * RuntimePlayerStateOnArena, and takes the members if they were sent. It also resolves the best
 * prize to a RuntimeCard through config.cardTypes and sorts both reward lists. UpdateArenaData
 * changes only the live values: member count, cost, timer, player state and members.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace CCGKit
{
    public class RuntimeArena
    {
        public int ArenaID;
        public bool isPast;
        public string ArenaName;
        public string ArenaDescription;
        public int ArenaMembersCount;
        public string BattleForItem;
        public int BattleCost;
        public RuntimeTimer RemainingTime;
        public int RefreshCost;
        public bool GuildArena;
        public int MinLevel;
        public int MaxLevel;
        public int MinCardRarity;
        public int MaxCardrarity;
        public List<LeadBordMember> Members = new List<LeadBordMember>();
        public RuntimePlayerStateOnArena PlayerState;
        public RuntimeArenaRewards Rewards = new RuntimeArenaRewards();

        public RuntimeArena(ArenaData data)
        {
            ArenaID = data.ArenaID;
            isPast = data.IsPast;
            ArenaName = data.ArenaName;
            ArenaDescription = data.ArenaDescription;
            ArenaMembersCount = data.ArenaMembersCount;
            BattleForItem = data.BattleForItem;
            BattleCost = data.BattleCost;
            RefreshCost = data.RefreshCost;
            // Timer id is "Arena" followed by the arena ID, for example "Arena7", or "Arena7 past" for
            // the past arena of that ID.
            RemainingTime = new RuntimeTimer(data.RemainingTime, $"Arena{data.ArenaID}{(data.IsPast ? " past" : "")}");
            GuildArena = data.GuildArena;
            MinLevel = data.MinLevel;
            MaxLevel = data.MaxLevel;
            MinCardRarity = data.MinCardRarity;
            MaxCardrarity = data.MaxCardrarity;

            PlayerState = new RuntimePlayerStateOnArena(data);
            
            if(data.Members != null)
            {
                UpdateMembers(data.Members);
            }

            // data.Rewards and BestPrize are read without checks. An unknown card type leaves
            // BestCardReward unset.
            var rewardCard = Player.Instance.config.cardTypes.Find(x => x.CardTypeId == data.Rewards.BestPrize.CardTypeID);

            if (rewardCard != null)
            {
                Rewards.BestCardReward = new RuntimeCard(rewardCard);
            }
            
            Rewards.PositionRewards = data.Rewards.PositionRewards;
            // Position rewards run by ascending positionMin and power rewards by ascending Count.
            // These are the server's own list objects, sorted in place.
            Rewards.PositionRewards.Sort((x ,x1) => x.positionMin.CompareTo(x1.positionMin));
            Rewards.PowerRewards = data.Rewards.PowerRewards;
            Rewards.PowerRewards.Sort((x,x1) => x.Count.CompareTo(x1.Count));
        }

        /// <summary>
        /// Members are taken as the server list when it sends one, else kept; the timer keeps its
        /// object and takes the new time.
        /// </summary>
        public void UpdateArenaData(ArenaData data, bool isPast = false)
        {
            ArenaMembersCount = data.ArenaMembersCount;
            // CanPay is copied here because PlayerState.UpdateState does not copy it.
            PlayerState.CanPay = data.PlayerState.CanPay;
            BattleCost = data.BattleCost;
            RemainingTime.TimeRemain = data.RemainingTime;
            PlayerState.UpdateState(data.PlayerState);
            Members = data.Members ?? Members;
        }

        /// <summary>
        /// Clearing first empties the previous list object for any code still holding it; then the
        /// given list becomes Members.
        /// </summary>
        public void UpdateMembers(List<LeadBordMember> members)
        {
            Members.Clear();
            Members = members;
        }
    }
}
