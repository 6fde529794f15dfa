/*
 * Groups an arena's best card prize with its power and position reward lists.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class RuntimeArenaRewards
    {
        public RuntimeCard BestCardReward;
        public List<PowerReward> PowerRewards;
        public List<PositionReward> PositionRewards;
    }
}
