using System;
using UnityEngine;

namespace CCGKit
{
    /// <summary>
    /// Дата контейнер для боя
    /// </summary>
    [Serializable]
    public class BattleRequest : SimpleData
    {
        /// <summary>
        /// Тип защитника
        /// </summary>
        public string enemyType;
        /// <summary>
        /// ID босса
        /// </summary>
        public int enemyID;
        /// <summary>
        /// индекс армии игрока
        /// </summary>
        public int armyIndex;
    }

    /// <summary>
    /// Json-answer для boss-checker'a
    /// </summary>
    [System.Serializable]
    public class CheckBattleResponse : BaseResponseOld
    {
        /// <summary>
        /// Every value except the army stats is a string. PlayerMaxArmiesCount has to be parsed
        /// before any use as a number.
        /// </summary>
        public string PlayerGraphicPartName;
        public string PlayerGraphicPartNamePath;
        public string PlayerMaxArmiesCount;
        public ArmyStats PlayerArmy;
        public string EnemyGraphicPartName;
        public string EnemyGraphicPartNamePath;
        public string EnemyName;
        public ArmyStats EnemyArmy;
    }

    /// <summary>
    /// Статы отряда
    /// </summary>
    [System.Serializable]
    public class ArmyStats
    {
        /// <summary>
        /// Attack and health arrive as text and have to be parsed before any arithmetic.
        /// </summary>
        public string Attack; //значение атаки отряда
        public string Health; //значение солпротивляемости отряда
    }
}
