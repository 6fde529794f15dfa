/*
 * Plain data for one army squad (number, totals, cards, combos) and for an avatar's availability
 * and graphic.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class ArmySquad
    {
        public int squadNumber;
        public int attack;
        public int health;
        public List<CardData> cards;
        public List<TeamAbility> combos;
    }

    public class AvatarData
    {
        public bool Avaliable;
        public int MinLevel;
        public string GraphicPartName;
        public string GraphicPartNamePath;
    }
}
