/*
 * Draws one squad. The attack and health text come from the squad's ATTACK and HEALTH stats. Each
 * member gets a card icon in the slot with the same index, and each team ability gets an icon in
 * AbilitiesPanel. PopulateWithSquadInfo first removes its wasUpdated listener from any earlier
 * squad, so the text only follows the current squad, and OnDestroy removes the last listener.
 * Clicking a member opens the full card popup for that card. Clicking an ability opens the popup
 * for the first matching member and adds the ability's info. PopulateWithSquadInfo adds icons
 * without removing existing ones. ClearSlots destroys the card icon found under each slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;
using CCGKit;
using System;
using CCGKit.GUI;

namespace CCGKit
{
    public class ArmySquadUI : MonoBehaviour
    {
        [HideInInspector]
        public BaseScene scene;
        [SerializeField]
        protected TextMeshProUGUI healthText;
        [SerializeField]
        protected TextMeshProUGUI attackText;

        public RuntimeSquad squad;
        private Stat attackStat;
        private Stat healthStat;
        List<GameObject> members;
        public GameObject squadMemberPrefab;
        public List<GameObject> slots;
        public GameObject ChangeButton;
        public GameObject AbilityIconPrefab;
        public GameObject AbilitiesPanel;
        /// <summary>
        /// This object is replaced on every PopulateWithSquadInfo call. SquadDragHandler invokes it
        /// with the dragged and displaced squad numbers after a swap.
        /// </summary>
        public ChangePosition SquadChangePosition;
        //for removing delegate when destroyed.
        protected System.Action<int, int> onStatsChangedDelegate;
        protected UnityAction onSquadUpdatedDelegate;

        public void PopulateWithSquadInfo(RuntimeSquad squad, bool needOpenMemberInfo = false)
        {
            // The null-conditional covers the first call, when no earlier squad exists yet.
            this.squad?.wasUpdated.RemoveListener(onSquadUpdatedDelegate);
            this.squad = squad;
            SquadChangePosition = new ChangePosition();
            // The squad must expose stats under exactly these keys, "ATTACK" and "HEALTH".
            attackStat = this.squad.namedStats["ATTACK"];
            healthStat= this.squad.namedStats["HEALTH"];

            // Shows baseValue, not an effective value, so modifiers on the stat do not show up
            // here.
            attackText.text = attackStat.baseValue.ToString();
            healthText.text = healthStat.baseValue.ToString();
            // The listener of an earlier call was removed above; this one is removed in OnDestroy.
            onSquadUpdatedDelegate = () => {
                attackText.text = attackStat.baseValue.ToString();
                healthText.text = healthStat.baseValue.ToString();

            };
            this.squad.wasUpdated.AddListener(onSquadUpdatedDelegate);
            // The loop index addresses both the members and slots. Member i goes into slots[i], so
            // there must be at least as many slots as members.
            for (int i = 0; i < this.squad.squadMembers.Count; i++)
            {
                GameObject member = Instantiate(squadMemberPrefab);
                CardIconUI memberInfo = member.GetComponent<CardIconUI>();

                memberInfo.PopulateWithInfo(this.squad.squadMembers[i]);
                memberInfo.SetHighlightingEnabled(false);
                memberInfo.transform.SetParent(slots[i].transform);
                memberInfo.transform.position = slots[i].transform.position;
                // Overrides the world position set just above with a fixed offset of (1, 20, 0).
                // The drag handlers restore the same offset after a drop.
                memberInfo.transform.localPosition= new Vector3(1, 20, 0);
                memberInfo.transform.localScale= new Vector3(1.2f, 1.2f, 1.2f);
                (memberInfo.gameObject.GetComponent<Button>() ?? memberInfo.gameObject.AddComponent<Button>()).onClick.AddListener(() =>{
                    GameController.Instance.scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup => popup.LoadCardInfo(memberInfo.card), true);
                });
            }
            foreach (TeamAbility combo in squad.combos) {
                GameObject abilityIcon = Instantiate(AbilityIconPrefab);
                abilityIcon.transform.SetParent(AbilitiesPanel.transform, false);
                abilityIcon.transform.SetAsLastSibling();
                abilityIcon.GetComponent<Image>().enabled = false;
                abilityIcon.transform.localScale = new Vector2(0.7f, 0.7f);
                abilityIcon.GetComponent<TeamAbillityIcon>().PopulateWithInfo(combo);
                // Switches off the prefab's first persistent onClick listener, so a click only
                // runs the listener added below.
                abilityIcon.GetComponent<Button>().onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
                abilityIcon.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenAbillityInfo(combo);
                });

                Debug.Log(combo.Description);
            }
        }
        public void OpenAbillityInfo(TeamAbility teamAbility) {
            // Nothing opens while any PopupFullCardInfo already exists in the scene, which stops
            // popups from stacking.
            if (FindObjectOfType<PopupFullCardInfo>() == null) {
                // Picks the first member whose CardTypeId equals the ability's first card type.
                RuntimeCard card = squad.squadMembers.Find(x => x.CardTypeId == teamAbility.CardTypes[0]);
                scene.OpenPopup<PopupFullCardInfo>("PopUpCardInfo", popup => {
                    popup.LoadCardInfo(card);
                    popup.LoadAbilityInfo(teamAbility);
                }, true);
            }
        }

        public void ClearSlots() {
            if (slots != null) {
                foreach (GameObject slot in slots) {
                    // GetComponentInChildren returns one component, so each call removes at most
                    // one icon per slot.
                    if (slot.transform.GetComponentInChildren<CardIconUI>()) {
                        Destroy(slot.transform.GetComponentInChildren<CardIconUI>().gameObject);
                    }
                }
            }
        }
        /// <summary>
        /// onStatsChangedDelegate is never assigned in this class, so that line removes a null
        /// handler. squad is null, and nothing is removed, if PopulateWithSquadInfo was never called.
        /// </summary>
        private void OnDestroy()
        {
            //clean up delegate that we added to squad.
            if (squad != null)
            {
                squad.onBaseStatChanged -= onStatsChangedDelegate;
                squad.wasUpdated.RemoveListener(onSquadUpdatedDelegate);
            }
        }
    }
}
