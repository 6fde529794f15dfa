/*
 * Takes a battle from request to loaded battle scene. A loading popup stays up while the battle
 * check is sent. On success a VS popup opens, and its fight button runs CanFightCheck, posts the
 * stored request to the endpoint chosen for the battle type, and loads the Battle scene
 * additively. CurrentBattle is rebuilt on each successful check and holds the state that every
 * later callback reads. PrepareBattle must therefore succeed before OnDefaultArmyChanged,
 * CanFightCheck or ExitFromBattle run, since they all dereference it.
 */
using System;
using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CCGKit
{
    public class BattleStarter
    {
        /// <summary>
        /// PrepareBattle picks the type from the request kind. CanFightCheck skips the current-mana
        /// check for ARENA, and BOSS triggers a region refresh after the start. ARENA is the first
        /// member, so it is also the value a new CurrentBattleData starts with.
        /// </summary>
        public enum BattleType
        {
            ARENA,
            STRANGER,
            BOSS,
            DEFENDER
        }

        /// <summary>
        /// Null until the first successful check, then replaced on each one; the fight button
        /// handler reads this field at click time, so it sees the newest data.
        /// </summary>
        public CurrentBattleData CurrentBattle = null;

        /// <summary>
        /// goToSceneNameAfterWin is only stored here; ExitFromBattle loads it, and a null or empty
        /// value means exiting just unloads the battle scene.
        /// </summary>
        public void PrepareBattle(BattleRequest battleRequest, string goToSceneNameAfterWin = null)
        {
            var scene = GameController.Instance.scene;
            scene.OpenPopup<PopupLoading>("PopupLoading", (popup) =>
            {
                popup.text.text = "Prepaire to Fight!";

                // The loading popup closes whatever the outcome; Success is a string that
                // bool.Parse must read as true or false, and an unsuccessful check ends the flow
                // with no VS popup.
                IOManager.Instance.SendNewRequest<CheckBattleResponse>("CheckBattle.do", battleRequest, responce =>
                {
                    popup.Close();
                    if (!bool.Parse(responce.Success))
                    {
                        return;
                    }

                    scene.OpenPopup<PopupVS>("PopupVS", (popupVS) =>
                    {
                        CurrentBattle = new CurrentBattleData();

                        CurrentBattle.ToSceneNameAfterWin = goToSceneNameAfterWin;

                        // Arena requests are recognised by their runtime type and carry their own
                        // arena id, so enemyType is not consulted for them.
                        if (battleRequest as ArenaBattleRequest != null)
                        {
                            CurrentBattle.BattleType = BattleType.ARENA;
                            var arenaRequest = battleRequest as ArenaBattleRequest;
                            CurrentBattle.ArenaID = arenaRequest.arenaID;
                            CurrentBattle.Controller = "/api/StartBattleArena";

                        }
                        else
                        {
                            // Other requests are routed by enemyType: "D" goes to the defender
                            // endpoint, "FB" to the final boss endpoint as BOSS, and "B" to the
                            // boss endpoint while being typed STRANGER.
                            switch (battleRequest.enemyType)
                            {
                                case "D":
                                    CurrentBattle.BattleType = BattleType.DEFENDER;
                                    CurrentBattle.Controller = "/api/StartBattleDefender";
                                    break;
                                case "FB":
                                    CurrentBattle.BattleType = BattleType.BOSS;
                                    CurrentBattle.Controller = "/api/StartBattleFinalBoss";
                                    break;
                                case "B":
                                    CurrentBattle.BattleType = BattleType.STRANGER;
                                    CurrentBattle.Controller = "/api/StartBattleBoss";
                                    break;
                            }
                        }
                
                        // The request object is kept by reference, so OnDefaultArmyChanged
                        // changing its armyIndex alters what the fight button later sends.
                        CurrentBattle.Request = battleRequest;

                        // The handler reads CurrentBattle when the event fires, so the fight uses
                        // the army picked while the VS popup is open; it is added once, however
                        // often the popup opens.
                        Player.Instance.DefaultArmyChanged.RemoveListener(OnDefaultArmyChanged);
                        Player.Instance.DefaultArmyChanged.AddListener(OnDefaultArmyChanged);

                        popupVS.scene = scene;
                        popupVS.PopulateWithInfo(responce);
                        // Clearing the button first keeps one start request per click even when
                        // the VS popup is opened again for a new battle.
                        popupVS.fightButton.onClick.RemoveAllListeners();
                        popupVS.fightButton.onClick.AddListener(() =>
                        {
                            if (!CanFightCheck(CurrentBattle.BattleType))
                            {
                                return;
                            }

                            scene.OpenPopup<PopupLoading>("PopupLoading", popupStart =>
                            {
                                popupStart.text.text = "Prepare to Fight!";
                                // Sends the stored request, including any army change made while
                                // the VS popup was open, to the endpoint picked above.
                                IOManager.Instance.SendNewRequest<BattleData>(
                                   CurrentBattle.Controller,
                                   CurrentBattle.Request,
                                   startResponse =>
                                   {
                                       // Both popups close before the scene load, so neither stays
                                       // on top of the battle.
                                       popupVS.Close();
                                       popupStart.Close();
                                       // The outcome arrives with the start response, so result is
                                       // known before the battle scene plays it back from
                                       // BattleData.
                                       CurrentBattle.result = startResponse.IsWin;
                                       CurrentBattle.BattleData = startResponse;
                                       // GameController.LoadScene hides the current scene and
                                       // records it as PreviousScene, which ExitFromBattle later
                                       // restores.
                                       GameController.Instance.LoadScene<BattleScene>("Battle", LoadSceneMode.Additive);
 

                                       if (startResponse.PlayerState != null)
                                       {
                                           // Non-arena battles leave ArenaID at 0, so only arena
                                           // battles copy the returned player state into the
                                           // matching arena that is not past.
                                           if (CurrentBattle.ArenaID > 0)
                                           {
                                               Player.Instance.AvailableArenas
                                                   .Find((x) => !x.isPast && x.ArenaID == CurrentBattle.ArenaID)
                                                   .PlayerState.UpdateState(startResponse.PlayerState);
                                           }
                                       }

                                       // After a boss battle the available regions are fetched
                                       // again and replaced in Player.
                                       if (CurrentBattle.BattleType == BattleType.BOSS)
                                       {
                                           IOManager.Instance.SendNewRequest<ShowRegionsResponse>("/api/ShowRegions", new SimpleData(),
                                               (data) =>
                                               {
                                                   Player.Instance.UpdateAvailebleRegions(data.Regions);
                                                   Debug.Log("Loaded " + Player.Instance.AvailableRegions.Count);
                                               });
                                       }
                                   });
                            }); 
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Keeps the pending request's army in step with the player's default army while the VS
        /// popup is open.
        /// </summary>
        private void OnDefaultArmyChanged()
        {
            CurrentBattle.Request.armyIndex = Player.Instance.defaultArmy.armyId;
        }

        /// <summary>
        /// Runs three checks in order, and the first that fails shows a popup and returns false.
        /// Example: with an army ManaCost of 5, a FATIGUE maxValue of 4 fails the first check. A
        /// maxValue of 10 with an effectiveValue of 3 fails the second unless the battle is arena.
        /// An arena battle then also needs the arena's "Amount" to reach BattleCost.
        /// </summary>
        private bool CanFightCheck(BattleType battleType)
        {
            if (Player.Instance.namedStats["FATIGUE"].maxValue < Player.Instance.Armies[CurrentBattle.Request.armyIndex].ManaCost)
            {
                GameController.Instance.scene.OpenPopup<PopupOneButton>("PopupOneButton",
                    popupDialog =>
                    {
                        popupDialog.Message.text = "Not enough maximum value of mana to fight this army...";
                    });

                return false;
            }

            // Arena battles skip this current-mana check; for them only the maximum check above
            // applies.
            if (Player.Instance.namedStats["FATIGUE"].effectiveValue < Player.Instance.Armies[CurrentBattle.Request.armyIndex].ManaCost&& battleType != BattleType.ARENA)
            {
                GameController.Instance.scene.OpenPopup<PopupUseItem>("PopUpUseItem", (popup) => {
                    // Offers a fatigue bottle in the use-item popup, and the fight is refused for
                    // now either way.
                    RuntimeResource reservedMana = new RuntimeResource("Fatigue bottle",1,0,int.MaxValue);
                    popup.PopulateWithInfo(reservedMana, "You Have not enough Mana to fight. Please use a Bottle of Mana.", "Drink");

                    UseItemRequest uiRequest = new UseItemRequest();
                    uiRequest.itemType = reservedMana.type;

                });

                return false;
            }

            if (battleType == BattleType.ARENA)
            {
                // If no current arena matches the id, this check passes.
                var arena = Player.Instance.AvailableArenas.Find((x) => !x.isPast && x.ArenaID == CurrentBattle.ArenaID);
                if (arena!= null&&arena.PlayerState.Items.namedStats["Amount"].effectiveValue < arena.BattleCost)
                {
                    GameController.Instance.scene.OpenPopup<PopupOneButton>("PopupOneButton",
                        popupDialog =>
                        {
                            popupDialog.Message.text = "Not enough items of "+ arena.PlayerState.Items.name+" to fight...";
                        });

                    return false;
                }
            }
           
            return true;
        }

        /// <summary>
        /// Restores the scene that was hidden when the battle loaded. A set target scene is then
        /// loaded in single mode, which replaces every loaded scene.
        /// </summary>
        public void ExitFromBattle()
        {
            GameController.Instance.UnloadAddictiveScene("Battle");

            if (!string.IsNullOrEmpty(CurrentBattle.ToSceneNameAfterWin))
            {
                SceneManager.LoadScene(CurrentBattle.ToSceneNameAfterWin);
            }
        }

        /// <summary>
        /// Goes straight to SceneManager, so GameController's scene and PreviousScene are left as
        /// they were when the battle first loaded.
        /// </summary>
        public void ReplayBattle()
        {
            SceneManager.UnloadSceneAsync("Battle");
            SceneManager.LoadScene("Battle", LoadSceneMode.Additive);
        }

        /// <summary>
        /// PrepareBattle fills BattleType, Request, Controller, ToSceneNameAfterWin, result and
        /// BattleData, and sets ArenaID only for arena requests.
        /// </summary>
        public class CurrentBattleData
        {
            public BattleType BattleType;
            public BattleRequest Request;
            public string Controller;
            public BattleData BattleData;
            public int ArenaID;
            public int WorldId;
            public int LoacationID;
            public bool inLocation;
            public bool result;
            public string ToSceneNameAfterWin;
        }
    }
}
