/*
 * Fills a boss card from a RuntimeBoss: name, health and attack as text, a picture looked up by
 * graphic part name, and the boss timer.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SingleBossPrefab : MonoBehaviour
{
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Health;
    public TextMeshProUGUI ATK;
    public Image Picture;
    public Priririo_Main.TimerUI TimerUi;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PopulateWithInfo(RuntimeBoss boss)
    {
        Name.text = boss.Name;
        Health.text = boss.Health.ToString();
        ATK.text = boss.Attack.ToString();

        // The lookup yields a sprite and material pair; when it returns null, the previous picture
        // stays.
        var picture = CCGKit.GameController.Instance.graphics.GetCardImageUI(boss.GraphicPartName);

        if (picture != null)
        {
            Picture.sprite = picture.Item1;
            Picture.material = picture.Item2;
        }

        TimerUi.PopulateWithInfo(boss.Timer, false);
    }
}
