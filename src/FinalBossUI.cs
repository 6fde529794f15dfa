/*
 * Shows a BossData: its localized name, its card icon and a row of reward icons under cardsBar,
 * each created from RewardPrefab at 0.7 scale.
 */
using UnityEngine;
using UnityEngine.UI;
using CCGKit;
using TMPro;

public class FinalBossUI : MonoBehaviour
{
    public TextMeshProUGUI Name;
    public Image BossIcon;
    public GameObject RewardPrefab;
    public Transform cardsBar;

    public BossData boss;

    public void PopulateWithInfo(BossData boss)
    {
        this.boss = boss;
        // A null name table, or a null entry for the player's localisation key, falls back to the
        // label "SuperBoss".
        Name.text = boss.Name?[CCGKit.Player.Instance.config.Localisation] ?? "SuperBoss";

        if (boss.GraphicPartName != null)
        {
            var icon = GameController.Instance.graphics.GetCardIcon(boss.GraphicPartName);
            BossIcon.sprite = icon.Item1;
            BossIcon.material = icon.Item2;
        }

        foreach (var resource in this.boss.Reward)
        {
            GameObject card = Instantiate(RewardPrefab);
            card.transform.SetParent(cardsBar.transform, false);
            card.transform.localScale = Vector3.one * 0.7f;

            RewardIconUI ui = card.GetComponent<RewardIconUI>();
            // Prefab instances without a RewardIconUI still stay in the row, but are left
            // unfilled.
            if (ui != null)
            {
                ui.PopulateWithInfo(new RuntimeResource(resource));
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
