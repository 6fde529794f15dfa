/*
 * Lists only bosses that are available and have time left, one clickable SingleBossPrefab row
 * each; clicking a row prepares a boss battle and closes the popup.
 */
using CCGKit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PopupAvailableBosses : Popup
{
    public Transform Content;
    public GameObject BossInfoPrefab;
    public Button CloseButton;

    public void PopulateWithInfo(List<RuntimeBoss> bosses)
    {
        // Rows from any earlier call are destroyed, so repeated calls replace the list.
        foreach (Transform child in Content)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
        // A boss with TimeRemain of 0 or less is skipped even if Available is true.
        foreach (RuntimeBoss boss in bosses.FindAll(x => x.Available && x.Timer.TimeRemain>0))
        {
            var row = Object.Instantiate(BossInfoPrefab, Content, false);
            row.transform.SetAsLastSibling();
            row.GetComponent<SingleBossPrefab>().PopulateWithInfo(boss);
            // Adding a Button to the row makes the whole row clickable. The request uses the
            // default army, enemyType "B" and the boss's ID.
            row.AddComponent<Button>().onClick.AddListener(() => {
                 CCGKit.BattleRequest battleRequest = new BattleRequest();
            battleRequest.armyIndex = Player.Instance.defaultArmy.armyId;
            battleRequest.enemyType = "B";
            battleRequest.enemyID = boss.ID;
            GameController.Instance.BattleStarter.PrepareBattle(battleRequest, null);
                Close();
             });
        }
        // Listeners are cleared first, so calling PopulateWithInfo again leaves only one Close
        // handler.
        CloseButton.onClick.RemoveAllListeners();
        CloseButton.onClick.AddListener(Close);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
