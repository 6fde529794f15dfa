// Stand-in of the game's server: the static data controllers (GET static/...), as the client's GameConfiguration fetches them.
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class Controllers
    {
        /// <summary>CardTypesStatic: {"_cardTypes": [CardType...]} from data/cardtypes.json.</summary>
        [Controller("static/CardTypes", Method = "GET")]
        JObject CardTypes(Call call)
        {
            return new JObject { ["_cardTypes"] = call.Game.CardTypesJson.DeepClone() };
        }

        /// <summary>ResourcesTypesStatic: {"_Resourceses": [ResourceStatic...]} from data/resourcetypes.json.</summary>
        [Controller("static/ResourceTypes", Method = "GET")]
        JObject ResourceTypes(Call call)
        {
            return new JObject { ["_Resourceses"] = call.Game.ResourceTypesJson.DeepClone() };
        }

        /// <summary>TeamAbillitiesStatic: {"_teamAbilities": [TeamAbility...]} from data/teamabilities.json.</summary>
        [Controller("static/TeamAbilities", Method = "GET")]
        JObject TeamAbilities(Call call)
        {
            return new JObject { ["_teamAbilities"] = call.Game.TeamAbilitiesJson.DeepClone() };
        }

        /// <summary>ExpToLevelStatic: {"_expToLevel": {"rarity": {"&lt;rarity&gt;": {"&lt;level&gt;": ExpToLevelData}}}}, the table made from data/exptolevel.json.</summary>
        [Controller("static/ExpToLevel", Method = "GET")]
        JObject ExpToLevel(Call call)
        {
            return new JObject { ["_expToLevel"] = call.Game.ExpToLevelJson.DeepClone() };
        }

        /// <summary>A plain list of AchievementData from data/achievements.json.</summary>
        [Controller("static/Achievements", Method = "GET")]
        JArray Achievements(Call call)
        {
            return (JArray)call.Game.AchievementsJson.DeepClone();
        }

        /// <summary>BundlesStatic: where the art bundles are (the client adds "&lt;platform&gt;/&lt;bundle&gt;").</summary>
        [Controller("static/Bundles", Method = "GET")]
        JObject Bundles(Call call)
        {
            string link = call.Server.BaseUrl + "bundles/";
            return new JObject { ["StartBundleLink"] = link, ["AssetBundleLink"] = link };
        }
    }
}
