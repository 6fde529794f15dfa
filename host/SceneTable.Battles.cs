// The start's scene table: the Battle scene's board - the squads' named positions and the boss's canvas, which BattleScene finds by name - and the board squad prefab (also the boss bundle's "bossprefab") with its card and combo places; PopupVS's army bar panel and squad slots.
using System.Linq;
using System.Reflection;
using CCGKit;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Battles()
        {
            SceneSpec battle = EngineHost.Scenes["Battle"];
            for (int i = 1; i <= 3; i++)
            {
                battle.Objects.Add(new ObjectSpec("PlayerBoard/SquadPosition " + i));
                battle.Objects.Add(new ObjectSpec("OpponentBoard/SquadPosition " + i));
            }
            battle.Objects.Add(new ObjectSpec("BattlefieldCanvas"));
            // The squad prefabs are assets, not board objects; BossSquad is set when a boss is placed.
            battle.Setup = root =>
            {
                var scene = root.GetComponent<BattleScene>();
                foreach (GameObject blank in new[] { scene.boardSquadPrefab, scene.OpponentSquadPrefab, scene.BossPrefab, scene.BossSquad.gameObject }) Object.DestroyImmediate(blank);
                scene.BossSquad = null;
                scene.boardSquadPrefab = scene.OpponentSquadPrefab = scene.BossPrefab = Resources.Load<GameObject>("Battle/BoardSquad");
            };

            SceneSpec squad = Prefab("Battle/BoardSquad", Enumerable.Range(1, 4).Select(i => new ObjectSpec("Card" + i))
                .Concat(Enumerable.Range(1, 3).Select(i => new ObjectSpec("Combo" + i))).ToArray());
            squad.Root = typeof(BoardSquad);
            squad.Setup = go =>
            {
                // BoardSquad's serialized (protected) lists of its card and combo places.
                var board = go.GetComponent<BoardSquad>();
                const BindingFlags serialized = BindingFlags.NonPublic | BindingFlags.Instance;
                typeof(BoardSquad).GetField("CardsPositions", serialized).SetValue(board, Enumerable.Range(1, 4).Select(i => go.transform.Find("Card" + i)).ToList());
                typeof(BoardSquad).GetField("Combo", serialized).SetValue(board, Enumerable.Range(1, 3).Select(i => go.transform.Find("Combo" + i)).ToList());
            };
            EngineHost.Prefabs["bossprefab"] = squad;

            // PopupVS: the player's army bar in a panel of its own (the army view hides that panel); the army view, hidden at first, holds a slot per squad, and its squad panel prefab a slot per card.
            SceneSpec vs = Prefab("_Popups/PopupVS", new ObjectSpec("PlayerArmies")
            {
                Setup = panel => panel.transform.parent.GetComponent<PopupVS>().playerArmiesSwitchBar.transform.SetParent(panel.transform, false)
            });
            vs.Root = typeof(PopupVS);
            vs.Setup = root =>
            {
                var popup = root.GetComponent<PopupVS>();
                SquadPanel(popup.ArmyInfo.SquadPanelPrefab);
                popup.ArmyInfo.Squads = Enumerable.Range(1, 3).Select(i => Child(popup.ArmyInfo.gameObject, "Squad" + i).transform).ToList();
                foreach (Component hidden in new Component[] { popup.ArmyInfo, popup.ConfirmButton, popup.CancelButtn }) hidden.gameObject.SetActive(false);
            };
        }
    }
}
