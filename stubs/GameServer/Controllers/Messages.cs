// Stand-in of the game's server: the dialog messages of the stash tutorial that come with a player's first stash cards (data/messages.json).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>The steps of the stash tutorial (messages.json StashCards) the player has had.</summary>
        public int StashTutorSteps;
    }

    public partial class Controllers
    {
        /// <summary>
        /// For a card that has just come into the player's stash: the next step of the stash tutorial
        /// as the answer's DialogMessages (the client's DialogMessage, the card as each one's reward).
        /// The first card brings the dialogs that lead to the stash (TutorStash), the second the
        /// disenchant one (TutorDust); a dialog that starts a tutorial ends its answer's dialogs, as
        /// the client leaves the scene for the barracks.
        /// </summary>
        public static void StashTutorDialogs(Call call, PlayerRecord player, JObject answer, int cardTypeId)
        {
            var steps = (JArray)call.Game.Read("messages.json")["StashCards"];
            if (player.StashTutorSteps >= steps.Count) return;
            answer["DialogMessages"] = new JArray(steps[player.StashTutorSteps++].Select(d => new JObject
            {
                ["Image"] = d["Image"], ["Name"] = d["Name"], ["Text"] = d["Text"],
                ["Rewards"] = new JArray(PlayerState.Resource("Card", 1, cardTypeId)),
            }));
        }
    }
}
