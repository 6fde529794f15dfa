/*
 * Runtime army built from ArmyData: each squad is wrapped as a RuntimeSquad, and the list is
 * sorted by squad number. The fatigue cost is kept in a modifiable stat. Attack and health are
 * summed from squad base stats on every read, so they follow squad changes without caching. Adding
 * or removing a card updates both that squad's info and the cost stat's base value. Reordering
 * swaps list slots and squad numbers together, and several methods treat a squad number as a list
 * index. That only holds because of the sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

namespace CCGKit
{
    public class Army
    {
        public int armyId;
        /// <summary>
        /// ManaCost reads this stat's effective value, so any modifiers on it apply when the cost
        /// is read.
        /// </summary>
        public Stat ManaCostStat = new Stat(isChostomizableByModifiers: true);

        public int ManaCost
        {
            get => ManaCostStat.effectiveValue;

            // Resets the stat: a new base, a max taken from the player's FATIGUE stat, and a
            // single Modifier(0, 0) in place of any earlier modifiers.
            set
            {
                ManaCostStat.baseValue = value;
                // Requires Player.Instance to be set and to hold a FATIGUE stat.
                ManaCostStat.maxValue = Player.Instance.namedStats["FATIGUE"].maxValue;
                ManaCostStat.modifiers.Clear();
                ManaCostStat.AddModifier(new Modifier(0, 0));
            }
        }

        /// <summary>
        /// Adds up every squad's ATTACK base value on each read; modifiers are not counted, and an
        /// army with no squads gives 0.
        /// </summary>
        public int Attack
        {
            get
            {
                int attack = 0;
                foreach (var squad in armySquads)
                {
                    attack += squad.namedStats["ATTACK"].baseValue;
                }

                return attack;
            }
        }

        /// <summary>
        /// Same summing rule as Attack, over each squad's HEALTH base value.
        /// </summary>
        public int Health
        {
            get
            {
                int health = 0;
                foreach (var squad in armySquads)
                {
                    health += squad.namedStats["HEALTH"].baseValue;
                }

                return health;
            }
        }

        public List<RuntimeSquad> armySquads = new List<RuntimeSquad>();
        
        /// <summary>
        /// Sets the cost through ManaCost so the stat is reset. It then sorts by squadNumber so
        /// list order matches squad order for the index-based methods below.
        /// </summary>
        public Army(ArmyData army)
        {
            armySquads = new List<RuntimeSquad>();
            
            foreach (var squad in army.Squads)
            {
                armySquads.Add(new RuntimeSquad(squad));
            }

            ManaCost = army.FatigueCost;
            
            armySquads.Sort((x1, x2) => x1.squadNumber.CompareTo(x2.squadNumber));

            armyId = army.ID;
        }

        /// <summary>
        /// Removes the card with this instance id from whichever squad holds it. That squad is
        /// refreshed and the cost base is lowered by the card's cost. All squads are scanned, and
        /// an unknown id changes nothing.
        /// </summary>
        public void RemoveCardWithID(int cardId)
        {
            foreach (var squad in armySquads)
            {
                RuntimeCard toRemove = squad.squadMembers.Find(x => x.Id == cardId);

                if (toRemove != null)
                {
                    squad.squadMembers.Remove(toRemove);
                    squad.UpdateSquadInfo();
                    // Only the base value moves; the modifiers set by ManaCost stay in place.
                    ManaCostStat.baseValue -= toRemove.ManaCost;
                }
            }
        }

        public RuntimeSquad GetSquadByNumber(int squadNumber)
        {
            return armySquads.Find(x => x.squadNumber == squadNumber);
        }

        /// <summary>
        /// Rebuilds the same state as the constructor, replacing the squad list outright rather
        /// than merging it.
        /// </summary>
        public void UpdateArmy(ArmyData army)
        {
            armySquads = new List<RuntimeSquad>();
            
            foreach (var squad in army.Squads)
            {
                armySquads.Add(new RuntimeSquad(squad));
            }
            ManaCost = army.FatigueCost;
            
            armySquads.Sort((x1, x2) => x1.squadNumber.CompareTo(x2.squadNumber));

            armyId = army.ID;
        }

        /// <summary>
        /// Adds the card only if the target squad has room and no squad in the army already holds a
        /// card of the same type. Returns whether it was added. squadNumber is used as a list index
        /// here.
        /// </summary>
        public bool AddCardToSquad(RuntimeCard card, int squadNumber)
        {
            RuntimeCard dublicate = null;
            
            Debug.Log(" TRY ADD to Squad number =  " + squadNumber +" in army "+armyId + " and max size is " +Player.Instance.config.maxSizeOfSquad );
            
            // Example: with maxSizeOfSquad 5, a squad of 4 still accepts a card, while a squad of
            // 5 returns false without the duplicate scan.
            if (armySquads[squadNumber].squadMembers.Count < Player.Instance.config.maxSizeOfSquad)
            {
                foreach (var squad in armySquads)
                {
                    Debug.Log("Chec squad # " +squad.squadNumber+ " look for type id " +card.CardTypeId);
                    dublicate = squad.squadMembers.Find(x => x.CardTypeId == card.CardTypeId);
                    
                    if (dublicate != null)
                    {
                        Debug.Log("DUPLICATE!");
                        // One card of the same type anywhere in the army is enough to reject, so
                        // the scan stops at the first.
                        break;
                    }
                }

                if (dublicate == null)
                {
                    armySquads[squadNumber].squadMembers.Add(card);
                    armySquads[squadNumber].UpdateSquadInfo();
                    // Mirrors the subtraction in RemoveCardWithID, so the cost base tracks the
                    // cards held.
                    ManaCostStat.baseValue += card.ManaCost;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the save payload for the squad at list index squadNumber. The request counts from
        /// 1, so index 0 is sent as squad 1.
        /// </summary>
        public UpdateSquadDataRequest GetUpdateSquadDataRequest(int squadNumber)
        {
            var data = new UpdateSquadDataRequest();

            data.army = armyId;
            data.squad = squadNumber+1;
            data.cards = new List<int>();

            if (armySquads == null)
            {
                return data;
            }

            foreach (var card in armySquads[squadNumber].squadMembers)
            {
                data.cards.Add(card.Id);
            }

            return data;
        }

        /// <summary>
        /// Swaps two squads found by squadNumber, exchanging both their list slots and their
        /// numbers. If no squad has number to, the source moves to the end of the list and keeps
        /// its number.
        /// </summary>
        public void ChangeSquadPosition(int from, int to)
        {
            var source = armySquads.FindIndex(x => x.squadNumber==from);
            var target = armySquads.FindIndex(x => x.squadNumber==to);
            
            RuntimeSquad toMove = armySquads[source];

            if (target < 0)
            {
                armySquads.Add(toMove);
                armySquads.RemoveAt(source);
                return;
            }

            RuntimeSquad toSwap = armySquads[target];

            // Insert followed by RemoveAt(index + 1) overwrites a slot in place. Example on
            // [A,B,C] with source 0 and target 2: insert A at 2 gives [A,B,A,C], removing 3 gives
            // [A,B,A], inserting C at 0 gives [C,A,B,A], and removing 1 gives [C,B,A].
            armySquads.Insert(target, toMove);
            armySquads.RemoveAt(target+1);

            armySquads.Insert(source, toSwap);
            armySquads.RemoveAt(source+1);
            toMove.squadNumber = to;
            toSwap.squadNumber = from;
        }
    }
}
