/*
 * Switches between the map of all worlds and the view of a single world. On Start it either
 * returns straight to the last visited world, when the saved worlds data asks for that, or clears
 * SceneData and fetches the available regions from /api/ShowRegions behind a loading popup before
 * showing the map. The home button steps back from a single world to the map, or from the map to
 * the City scene.
 */
using CCGKit;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class WorldsScene : BaseScene
{
    /// <summary>
    /// FormerlySerializedAs keeps the reference that existing scenes and prefabs saved under the
    /// old field name.
    /// </summary>
    [FormerlySerializedAs("WorlsdMap")]
    public WorldsManager WorldsdMap;
    public SinglWorldManager SinglWorldMap;

    // Start is called before the first frame update
    void Start()
    {
        CheckChat();

        if (GameController.Instance.WorldsData.NeededScrollToLastLocation)
        {
            GoToWorldInfo(Player.Instance.AvailableRegions.Find(x => x.ID == GameController.Instance.WorldsData.LastWorldId));
            // The flag is reset so the jump to the last world happens once, not on every later
            // load of this scene.
            GameController.Instance.WorldsData.NeededScrollToLastLocation = false;
        }
        else
        {
            SceneData.Clear();
            OpenPopup<PopupLoading>("PopupLoading", (popup) =>
            {
                popup.text.text = "Loading available locations...";

                IOManager.Instance.SendNewRequest<ShowRegionsResponse>("/api/ShowRegions", new SimpleData(), (data) =>
                {
                    Player.Instance.UpdateAvailebleRegions(data.Regions);
                    
                    WorldsdMap.gameObject.SetActive(true);

                    // The map gets this scene only after the regions have been stored on the
                    // player.
                    WorldsdMap.Scene = this;

                    Debug.Log($"Loaded {Player.Instance.AvailableRegions.Count}");

                    popup.Close();
                });
            }, true);
        }
    }
    public void GoToWorldInfo(Region region)
    {
        WorldsdMap.gameObject.active = false;
        SinglWorldMap.gameObject.active = true;
        SinglWorldMap.PopulateWithInfoWorld(region);
        SinglWorldMap.Scene = this;
    }

    public void OnHomeClick()
    {
        // Whether the single-world view is active decides whether Home goes back to the map or
        // leaves for City.
        if (SinglWorldMap.gameObject.active) {
            SinglWorldMap.gameObject.SetActive(false);
            WorldsdMap.gameObject.SetActive(true);
        }
        else
        {
            LoadSceneAsync("City", LoadSceneMode.Single);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
