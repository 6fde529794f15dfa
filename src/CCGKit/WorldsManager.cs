/*
 * Rebuilds the world map each time the object is enabled. CreateWoldsPositions destroys the
 * earlier section blocks, and the world icons placed in them go too. It then creates one section
 * per three available regions and collects their position transforms in order.
 * PopulateMapWithWorlds then puts one WorldIcon at the matching position for each region.
 * Available regions also get a button that opens the region's info through WorldsScene. The two
 * calls must run in this order, because the second one indexes the positions list that the first
 * one builds.
 */
using CCGKit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit
{
    public class WorldsManager : MonoBehaviour
    {
        public GameObject SectionPrefab;
        public GameObject WorldPrefab;
        public GameObject WorldsScrollView;
        private List<Transform> WorldsPositions = new List<Transform>();
        [HideInInspector]
        public WorldsScene Scene;
        List<Block3worlds> worldSections = new List<Block3worlds>();

        private void OnEnable()
        {
            CreateWoldsPositions();
            PopulateMapWithWorlds();
        }

        public void CreateWoldsPositions() {

            foreach (Block3worlds section in worldSections) {
                Destroy(section.gameObject);
            }
            worldSections.Clear();
            WorldsPositions.Clear();
            // Rounds up. For example, 7 regions give 7 / 3 = 2.33, which becomes 3 sections.
            int sectionCount = Mathf.CeilToInt(Player.Instance.AvailableRegions.Count / 3f);
            for (int secnum = 1; secnum <= sectionCount; secnum++) {
                GameObject section = Instantiate(SectionPrefab);
                Block3worlds sectionBlock = section.GetComponent<Block3worlds>();
                worldSections.Add(sectionBlock);
                // Region i later uses WorldsPositions[i], so the sections together must supply at
                // least as many positions as there are regions.
                WorldsPositions.AddRange(sectionBlock.positions);
                section.transform.SetParent(WorldsScrollView.transform, false);
                section.transform.localScale = Vector3.one;
                section.transform.SetAsLastSibling();
            }
        }
        public void PopulateMapWithWorlds()
        {
            if (Scene == null)
            {
                // Looks up the scene on first use when it was not assigned.
                Scene = FindObjectOfType<WorldsScene>();
            }

            for (int i = 0; i < Player.Instance.AvailableRegions.Count; i++) {
                GameObject world = Instantiate(WorldPrefab);
                WorldIcon worldIcon = world.GetComponent<WorldIcon>();
                worldIcon.transform.SetParent(WorldsPositions[i].transform);
                worldIcon.transform.localScale = Vector3.one;
                worldIcon.transform.localPosition = Vector3.zero;
                var curWorld = Player.Instance.AvailableRegions[i];
                worldIcon.PopulateWithInfo(curWorld);
                if (curWorld!=null && curWorld.Available) {
                    // curWorld is a new local on each pass of the loop, so each button opens its
                    // own region.
                    world.AddComponent<Button>().onClick.AddListener(() => {
                        Scene.GoToWorldInfo(curWorld);
                    });
                }

            }
        }
    }
}
