/*
 * Holds data for experience-to-level tables: nested string-keyed dictionaries of stat modifiers,
 * level thresholds and costs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{ 
    public class ExpToLevel
    {
        public Dictionary<string, Dictionary<string, ExpToLevelData>> rarity;
    }

    public class ExpToLevelData
    {
      public float modHealth;
      public float modAttack;
      public int expToLevel;
      public int expCost;
    }
}
