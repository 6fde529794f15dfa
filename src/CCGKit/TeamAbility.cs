/*
 * Describes a team ability that needs a set of card types, with text per language and an
 * activation kind. RuntimeSquad calls IsFullComplete with its members' types to decide which
 * abilities are active. The other methods resolve the required type ids against config, to a list
 * of types or to a template card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace CCGKit
{
    public class TeamAbility
    {
        public int Id;
        public Dictionary<string, string> Name;
        public Dictionary<string, string> Description;
        public string GraphicPartName;
        public int Chance;
        public ComboType Type;
        public List<int> CardTypes;

        /// <summary>
        /// Returns one entry per required id, in order; an id not found in config adds null.
        /// </summary>
        public List<CardType> GetListOfMembers()
        {
            List<CardType> members = new List<CardType>();
            foreach (var cardTypeId in CardTypes)
            {
                members.Add(Player.Instance.config.cardTypes.Find(x => x.CardTypeId.Equals(cardTypeId)));
            }
            return members;
        }

        /// <summary>
        /// Builds a new template card through RuntimeCard's CardType constructor. An unknown id
        /// passes null, which throws when that constructor reads Name.
        /// </summary>
        public RuntimeCard GetMemberByTypeId(int cardTypeId)
        {
            return new RuntimeCard(Player.Instance.config.cardTypes.Find(x => x.CardTypeId.Equals(cardTypeId)));
        }

        /// <summary>
        /// Repeated ids need only one matching member, e.g. CardTypes [2,2] with squad [2] is true.
        /// An empty CardTypes list is always true.
        /// </summary>
        public bool IsFullComplete(List<int> squadTypes)
        {
            foreach (int key in CardTypes)
            {
                if (!squadTypes.Contains(key))
                {
                    return false;
                }
            }
            return true;
        }

        public enum ComboType
        {
            PASSIVE,
            ACTIVE,
            TRIGGER
        }
    }
}
