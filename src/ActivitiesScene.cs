/*
 * Activities scene; its tourney button handler opens the Tourney popup.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ActivitiesScene : BaseScene
{
    public void OnTourneyClick()
    {
        OpenPopup<Tourney>("Tourney", popup => { }, true);
    }
}
