// Stand-in of the game's server: the controllers of the barracks' armies (UpdateArmy.do, SwapSquads.do).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class Controllers
    {
        /// <summary>The most cards a squad holds (the client's maxSizeOfSquad).</summary>
        const int MaxSquadSize = 5;

        /// <summary>
        /// UpdateSquadDataRequest {army, squad (1-based), cards} -> the player with the updated
        /// armies. The squad takes the cards in their order if the player owns each, once, and
        /// they fit; otherwise an error and nothing changes.
        /// </summary>
        [Controller("UpdateArmy.do")]
        JObject UpdateArmy(Call call)
        {
            PlayerRecord player = call.Player;
            SquadRecord squad = player.Army(call.Int("army"))?.Squad(call.Int("squad"));
            List<int> cards = call.Get("cards", new List<int>());
            if (squad == null)
                return call.Error("NO_SQUAD", "No such squad.");
            if (cards.Count > MaxSquadSize)
                return call.Error("SQUAD_IS_FULL", "The squad cannot hold more than " + MaxSquadSize + " cards.");
            if (cards.Any(id => player.Card(id) == null) || cards.Distinct().Count() < cards.Count)
                return call.Error("NO_CARD", "You do not have these cards.");

            squad.Cards = cards;
            return call.Ok(player);
        }

        /// <summary>SwapSquadData {armyIndex, squadNumberDep, squadNumberDest} -> the player with the two squads' places swapped.</summary>
        [Controller("SwapSquads.do")]
        JObject SwapSquads(Call call)
        {
            PlayerRecord player = call.Player;
            ArmyRecord army = player.Army(call.Int("armyIndex"));
            SquadRecord from = army?.Squad(call.Int("squadNumberDep"));
            SquadRecord to = army?.Squad(call.Int("squadNumberDest"));
            if (from == null || to == null)
                return call.Error("NO_SQUAD", "No such squad.");

            (from.Number, to.Number) = (to.Number, from.Number);
            army.Squads.Sort((a, b) => a.Number.CompareTo(b.Number));
            return call.Ok(player);
        }
    }
}
