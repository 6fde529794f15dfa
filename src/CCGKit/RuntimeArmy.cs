/*
 * Serializable deck model made of squads of cards, with helpers to count, add and remove cards.
 * AddCardToSquad adds a card only while the squad has free positions. Unless CanContainDuplicates
 * is set, it also requires that no squad already holds a card with the same CardTypeId. Each add
 * or remove ends by calling the squad's UpdateSquadInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    [Serializable]
    public class RuntimeArmy
    {
        public string name = "New deck";
        public List<RuntimeSquad> squads = new List<RuntimeSquad>();

        public bool CanContainDuplicates { get; set; }

        /// <summary>
        /// Total member count across all squads.
        /// </summary>
        public int GetNumCards()
        {
            int numCards = 0;
            foreach (var squad in squads)
            {
                numCards += squad.squadMembers.Count;
            }
            return numCards;
        }

        public int GetNumCards(BattleData data)
        {
            int numCards = 0;

            foreach (var squad in squads)
            {
            }
            return numCards;
        }

        /// <summary>
        /// Example: with duplicates off, adding a second card of type 12 while any squad holds a
        /// type-12 card is ignored, and UpdateSquadInfo still runs.
        /// </summary>
        public void AddCardToSquad(RuntimeSquad squad, RuntimeCard card)
        {
            if (!CanContainDuplicates)
            {
                bool exists = false;
                foreach (var s in squads)
                {
                    if (s.squadMembers.Find(x1 => x1.CardTypeId.Equals(card.CardTypeId)) != null)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    if (squad.squadMembers.Count < squad.positionsCount)
                    {
                        squad.squadMembers.Add(card);
                    }
                }
            }
            else
            {
                if (squad.squadMembers.Count < squad.positionsCount)
                {
                    squad.squadMembers.Add(card);
                }
            }
            squad.UpdateSquadInfo();
        }

        /// <summary>
        /// List.Remove drops the first matching entry and does nothing if the card is absent.
        /// </summary>
        public void RemoveCardsFromSquad(RuntimeSquad squad, RuntimeCard card)
        {
            squad.squadMembers.Remove(card);
            squad.UpdateSquadInfo();
        }
    }
}
