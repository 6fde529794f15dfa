/*
 * Holds one squad's member cards, its summed ATTACK, HEALTH and MANACOST stats, its active battle
 * effects, and the team abilities whose card types are all present among members. The SquadData
 * constructor and UpdateSquadInfo compute totals the same way: sum each member's base ATTACK,
 * HEALTH and ManaCost, gather candidate combos from members, and keep those IsFullComplete
 * accepts. The SquadData constructor also subscribes to each member's ATTACK and HEALTH changes so
 * that any change reruns UpdateSquadInfo, and the finalizer removes those subscriptions.
 * UpdateEffects brings the effect list in line with an incoming list through the onKeywordAdded
 * and onKeywordRemoved delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CCGKit
{
    public class RuntimeSquad
    {
        public int squadNumber;
        public int positionsCount;
        public Dictionary<string, Stat> namedStats = new Dictionary<string, Stat>();
        public List<RuntimeEffect> effects;
        public List<RuntimeCard> squadMembers = new List<RuntimeCard>();

        public CCGKit.BattleArmy Army;
        public List<TeamAbility> combos = new List<TeamAbility>();

        /// <summary>
        /// Each constructor sets this to append to effects, and UpdateEffects calls it; replacing
        /// it changes how additions are applied.
        /// </summary>
        public Action<RuntimeEffect> onKeywordAdded;

        public Action<RuntimeEffect> onKeywordRemoved;

        /// <summary>
        /// Invoked at the end of UpdateSquadInfo after totals and combos are rebuilt.
        /// </summary>
        public UnityEvent wasUpdated;

        /// <summary>
        /// Assigned only by the SquadData constructor; otherwise it stays null, and removing a null
        /// delegate in the finalizer does nothing.
        /// </summary>
        public Action<int, int> onBaseStatChanged;

        /// <summary>
        /// Totals and maxima come from the record rather than from member cards, and no stat
        /// subscriptions are made. Combos come from the listed ability ids, and ids missing from
        /// config are skipped.
        /// </summary>
        public RuntimeSquad(BDataSquad dataSquad)
        {
            // Every constructor sets 4, but nothing in this class limits squadMembers by it.
            positionsCount = 4;
            namedStats = new Dictionary<string, Stat>() { { "ATTACK", new Stat(false) }, { "HEALTH", new Stat(false) }, { "MANACOST", new Stat(false) } };
            effects = new List<RuntimeEffect>();
            squadMembers = new List<RuntimeCard>();
            combos = new List<TeamAbility>();
            Army = dataSquad.Army;
            squadNumber = dataSquad.Squad;
            namedStats["ATTACK"].maxValue = dataSquad.MaxAttack;
            namedStats["HEALTH"].maxValue = dataSquad.MaxHealth;
            namedStats["ATTACK"].baseValue = dataSquad.Attack;
            namedStats["HEALTH"].baseValue = dataSquad.Health;
            onKeywordAdded = keyword =>
            {
                effects.Add(keyword);
            };
            onKeywordRemoved = keyword =>
            {
                effects.Remove(keyword);
            };
            wasUpdated = new UnityEvent();
            foreach (var card in dataSquad.Cards)
            {
                RuntimeCard runtimeCard = new RuntimeCard(card);
                squadMembers.Add(runtimeCard);
            }
            combos.Clear();
            foreach (int abilityId in dataSquad.Abilities)
            {
                var combo = Player.Instance.config.teamAbilities.Find(x => x.Id == abilityId);
                if (combo != null)
                {
                    combos.Add(combo);
                }
            }
        }

        /// <summary>
        /// An empty squad: no members, zero totals and no combos.
        /// </summary>
        public RuntimeSquad(int numberOfNewSquad)
        {
            positionsCount = 4;
            namedStats = new Dictionary<string, Stat>() { { "ATTACK", new Stat(false) }, { "HEALTH", new Stat(false) }, { "MANACOST", new Stat(false) } };
            effects = new List<RuntimeEffect>();
            squadMembers = new List<RuntimeCard>();
            combos = new List<TeamAbility>();
            squadNumber = numberOfNewSquad;
            namedStats["ATTACK"].baseValue = 0;
            namedStats["HEALTH"].baseValue = 0;
            UnityEngine.Debug.Log("Squad effective Attack " + namedStats["ATTACK"].effectiveValue);
            UnityEngine.Debug.Log("Squad base Attack " + namedStats["ATTACK"].baseValue);
            onKeywordAdded = keyword => effects.Add(keyword);
            onKeywordRemoved = keyword => effects.Remove(keyword);

            wasUpdated = new UnityEvent();
        }

        public RuntimeSquad(SquadData dataSquad)
        {
            positionsCount = 4;
            namedStats = new Dictionary<string, Stat>() { { "ATTACK", new Stat(false) }, { "HEALTH", new Stat(false) }, { "MANACOST", new Stat(false) } };
            effects = new List<RuntimeEffect>();
            squadMembers = new List<RuntimeCard>();
            combos = new List<TeamAbility>();

            // The record numbers squads from 1 and this field from 0, so Number 1 is stored as 0.
            squadNumber = dataSquad.Number - 1;
            onKeywordAdded = keyword => effects.Add(keyword);
            onKeywordRemoved = keyword => effects.Remove(keyword);
            wasUpdated = new UnityEvent();
            List<TeamAbility> updatedCombos = new List<TeamAbility>();
            List<int> cardTypesId = new List<int>();
            combos.Clear();
            // The handler holds the squad weakly, so reserve cards do not keep a discarded squad
            // alive and the finalizer below can unsubscribe it.
            WeakReference<RuntimeSquad> self = new WeakReference<RuntimeSquad>(this);
            onBaseStatChanged = (oldValue, newValue)
            =>
            {
                if (self.TryGetTarget(out RuntimeSquad squad))
                    squad.UpdateSquadInfo();
            };

            foreach (var card in dataSquad.Cards)
            {
                // A reserve card with the same Id is reused as the same object. Its stat changes
                // made anywhere then reach this squad through the subscriptions below.
                RuntimeCard runtimeCard = Player.Instance.cardsInReserv.Find(x => x.Id == card.ID) ?? new RuntimeCard(card);
                squadMembers.Add(runtimeCard);
                namedStats["ATTACK"].baseValue += runtimeCard.namedStats["ATTACK"].baseValue;
                namedStats["HEALTH"].baseValue += runtimeCard.namedStats["HEALTH"].baseValue;
                namedStats["MANACOST"].baseValue += runtimeCard.ManaCost;
                cardTypesId.Add(runtimeCard.CardTypeId);
                // Adds only combos not yet collected, so two members sharing an ability add it
                // once.
                updatedCombos.AddRange(runtimeCard.GetCombos().FindAll(x1 => !updatedCombos.Contains(x1)));
                runtimeCard.namedStats["ATTACK"].onValueChanged += onBaseStatChanged;
                runtimeCard.namedStats["HEALTH"].onValueChanged += onBaseStatChanged;

            }

            // Keeps a combo only if all its types appear among members, e.g. required [3,5] passes
            // for members [3,5,7] but fails for [3,7].
            foreach (var item in updatedCombos)
            {
                if (item.IsFullComplete(cardTypesId) && !combos.Contains(item))
                {
                    combos.Add(item);
                }
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. Any exception, such as a member missing one of the keys,
        /// is ignored so the remaining cards are still unsubscribed.
        /// </summary>
        ~RuntimeSquad()
        {
            foreach (RuntimeCard card in squadMembers)
            {
                try
                {
                    card.namedStats["ATTACK"].onValueChanged -= onBaseStatChanged;
                    card.namedStats["HEALTH"].onValueChanged -= onBaseStatChanged;
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// If the target slot holds a card, the two entries swap. If it is null, the moving card is
        /// removed from the list and appended at the end. Both positions must be valid indexes.
        /// </summary>
        public void ChangeMemberPosition(int fromPosition, int newPosition)
        {
            if (squadMembers[newPosition] != null)
            {
                var newPositionMember = squadMembers[newPosition];
                var oldPositionMember = squadMembers[fromPosition];
                squadMembers[newPosition] = oldPositionMember;
                squadMembers[fromPosition] = newPositionMember;
            }
            else
            {
                var oldPositionMember = squadMembers[fromPosition];
                squadMembers.Remove(squadMembers[fromPosition]);
                squadMembers.Add(oldPositionMember);
            }
            UpdateSquadInfo();
        }

        public void AddKeyword(int keyword, int value)
        {
        }

        public void RemoveKeyword(int keyword, int value)
        {
        }

        /// <summary>
        /// An effect is identified by its effect value together with its permanence. Removals are
        /// collected first because onKeywordRemoved alters this.effects, and changing a list inside
        /// its own foreach throws InvalidOperationException. Example: holding (E, temporary) while
        /// the incoming list has (E, permanent) adds the permanent one and removes the temporary
        /// one.
        /// </summary>
        public void UpdateEffects(List<BattleEffect> effects)
        {
            foreach (BattleEffect effect in effects)
            {
                if (this.effects.Find(x => x.effect == effect.Effect && x.isPermanent == effect.IsPermanent) == null)
                {
                    onKeywordAdded(new RuntimeEffect(effect));
                }
            }
            List<RuntimeEffect> removable = new List<RuntimeEffect>();
            foreach (RuntimeEffect effect in this.effects)
            {
                if (effects.Find(x => x.Effect == effect.effect && x.IsPermanent == effect.isPermanent) == null)
                {
                    removable.Add(effect);
                }
            }
            foreach (RuntimeEffect effect in removable)
            {
                onKeywordRemoved(effect);
            }
        }

        /// <summary>
        /// Entry i becomes member i's SPEED base. chances needs at least as many entries as there
        /// are members; extras are ignored.
        /// </summary>
        public void UpdateChances(List<int> chances)
        {
            for (int i = 0; i < squadMembers.Count; i++)
            {
                squadMembers[i].namedStats["SPEED"].baseValue = chances[i];
            }
        }

        /// <summary>
        /// Called after position changes and by the member stat subscription. It rebuilds totals
        /// and combos from scratch but does not add subscriptions for members added since
        /// construction.
        /// </summary>
        public void UpdateSquadInfo()
        {
            UnityEngine.Debug.Log("START SQUAD UPDATE!");
            namedStats["ATTACK"].baseValue = 0;
            namedStats["HEALTH"].baseValue = 0;
            namedStats["MANACOST"].baseValue = 0;
            List<TeamAbility> updatedCombos = new List<TeamAbility>();
            List<int> cardTypesId = new List<int>();
            combos.Clear();
            foreach (RuntimeCard card in squadMembers)
            {
                namedStats["ATTACK"].baseValue += card.namedStats["ATTACK"].baseValue;
                namedStats["HEALTH"].baseValue += card.namedStats["HEALTH"].baseValue;
                namedStats["MANACOST"].baseValue += card.ManaCost;
                cardTypesId.Add(card.CardTypeId);
                updatedCombos.AddRange(card.GetCombos().FindAll(x1 => !updatedCombos.Contains(x1)));
            }
            foreach (var item in updatedCombos)
            {
                if (item.IsFullComplete(cardTypesId) && !combos.Contains(item))
                {
                    combos.Add(item);
                }
            }
            wasUpdated.Invoke();
        }
    }
}
