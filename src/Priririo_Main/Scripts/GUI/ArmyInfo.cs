/*
 * Read-only view of an army that puts one squad panel into each fixed slot transform, in list
 * order. PopulateWithInfo destroys earlier panels first, so repeated calls don't stack them.
 */
using CCGKit;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Priririo_Main.Scripts.GUI
{
    public class ArmyInfo : MonoBehaviour
    {
        public List<Transform> Squads;

        public GameObject SquadPanelPrefab;

        public Army currentArmy;

        public IndicatingBar ManaCostIndicator;

        public Button ChooseButton;
        public Button CloseButton;

        public void PopulateWithInfo(Army army, bool isPlayerArmy = false)
        {
            currentArmy = army;

            ClearSquads();

            for (int i = 0; i < army.armySquads.Count; i++)
            {
                // Squads beyond the number of slots are not shown.
                if (i < Squads.Count)
                {
                    var squad = army.armySquads[i];

                    var squadPanelNew = Instantiate(SquadPanelPrefab, Squads[i].transform, false);
                    // The CanvasGroup is added to every new panel before it is filled.
                    squadPanelNew.AddComponent<CanvasGroup>();
                    var squadUI = squadPanelNew.GetComponent<ArmySquadUI>();
                    squadUI.PopulateWithSquadInfo(squad, false);
                    // The change button is hidden so the panel only shows the squad.
                    squadUI.ChangeButton.SetActive(false);
                }
            }
        }

        public void ClearSquads()
        {
            foreach (var slot in Squads)
            {
                // Every ArmySquadUI under the slot is destroyed; Unity's Destroy takes effect at
                // the end of the frame, so old panels linger until then.
                var squads = slot.gameObject.GetComponentsInChildren<ArmySquadUI>();

                foreach (var squadUI in squads)
                {
                    Destroy(squadUI.gameObject);
                }
            }
        }
    }
}
