/*
 * Named ability base with triggered and zone-bound activated subtypes, holding data only.
 */
using UnityEngine;
using DG.Tweening;

namespace CCGKit
{
    public class Ability
    {
        public string name;
    }

    public class TriggeredAbility : Ability
    {
    }

    public class ActivatedAbility : Ability
    {
        public int zoneId;
    }
}
