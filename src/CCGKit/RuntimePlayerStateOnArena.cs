/*
 * Tracks the player's standing on one arena. Counters are wrapped as Stat objects ranging from 0
 * to int.MaxValue, alongside enemies, the nearest reward and references to the entry item and
 * series bonus item in Player.namedResources. The constructor builds the state from ArenaData.
 * UpdateState then overwrites the base values of the same Stat objects and fires StateChanged.
 * Blessed and series bonus times go into Player's shared timers "BlessedTimer" and
 * "SeriaBonusTimer", which all arenas share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CCGKit
{
    public class RuntimePlayerStateOnArena
    {
        public bool Participate;
        public Stat Power;
        public Stat Place;
        public bool CanPay;
        public RuntimeResource Items;
        public Stat Wins;
        public Stat Losses;
        public RuntimeTimer BlessedRemainingTime;
        public Stat Series;

        public RuntimeResource SeriesBonusItem;
        public bool SeriesBonusActivated = false;
        public Stat SeriesBonusExpiredAt;
        public RuntimeTimer SeriesBonusRemainingTime;


        public Stat SeriesBonus;
        public ArenaNearestReward NearestReward;
        public List<Enemy> Enemies;
        public RuntimePlayerStateOnArena(ArenaData arena)
        {
            Participate = arena.PlayerState.Participate;
            Power = new Stat(arena.PlayerState.Power, 0 , int.MaxValue, false);
            Place = new Stat(arena.PlayerState.Place, 0 , int.MaxValue, false);
            CanPay = arena.PlayerState.CanPay;
            Wins = new Stat(arena.PlayerState.Wins, 0 , int.MaxValue, false);
            Losses = new Stat(arena.PlayerState.Losses, 0 , int.MaxValue, false);
            Series = new Stat(arena.PlayerState.Series, 0 , int.MaxValue, false);
            SeriesBonusActivated = arena.PlayerState.SeriesBonusActivated;


            // Timers are upserted, so the arena built or updated last sets the shared value.
            Player.Instance.UpdateTimer("BlessedTimer", arena.PlayerState.BlessedRemainingTime);
            Player.Instance.UpdateTimer("SeriaBonusTimer", arena.PlayerState.SeriesBonusRemainingTime);

            SeriesBonus = new Stat(arena.PlayerState.SeriesBonus, 0 , int.MaxValue, false);
            
            NearestReward = arena.PlayerState.NearestReward;
            
            Enemies = arena.PlayerState.Enemies;
            // Sorts the server's list in place by descending powerForWin.
            Enemies.Sort((x ,x1) => x1.powerForWin.CompareTo(x.powerForWin));
            
            // Items stays null when the player has no resource named by BattleForItem, and
            // UpdateState then skips the item count.
            try
            {
                Items = Player.Instance.namedResources[arena.BattleForItem];
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                Items = null;
            }
            
            // Requires a "Seria bonus" resource; otherwise the indexer throws
            // KeyNotFoundException.
            SeriesBonusItem = Player.Instance.namedResources["Seria bonus"]; 
           
        }

        public void UpdateState(ArenaPlayerState state)
        {
            Participate = state.Participate;
            
            Enemies = state.Enemies;
            Enemies.Sort((x ,x1) => x1.powerForWin.CompareTo(x.powerForWin));
            
            if (Items != null && Items.namedStats != null)
            {
                // Writes into the shared RuntimeResource, so Player.namedResources sees the new
                // count as well.
                Items.namedStats["Amount"].baseValue = state.ItemsCount;                
            }
          
            Wins.baseValue = state.Wins;
            Losses.baseValue = state.Losses;
            Power.baseValue = state.Power;
            Place.baseValue = state.Place;
            Series.baseValue = state.Series;
            SeriesBonusActivated = state.SeriesBonusActivated;
            Player.Instance.UpdateTimer("BlessedTimer", state.BlessedRemainingTime);
            Player.Instance.UpdateTimer("SeriaBonusTimer", state.SeriesBonusRemainingTime);
            SeriesBonus.baseValue = state.SeriesBonus;
            NearestReward = state.NearestReward;
            Debug.Log($"Enemies Count = {Enemies.Count}" );
            // Raised after all fields and timers are set, so listeners read a consistent state.
            StateChanged.Invoke();
        }

        public UnityEvent StateChanged = new UnityEvent();
        
    }
}
