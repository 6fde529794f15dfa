/*
 * StaticData container that holds the list of team abilities.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class TeamAbillitiesStatic : StaticData
    {
        public List<TeamAbility> _teamAbilities { get; set; }
    }
}
