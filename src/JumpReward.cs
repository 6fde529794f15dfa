using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JumpReward : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public Image img;
    /// <summary>
    /// img is a resource type id. An unknown type or graphic leaves the old sprite beside the new
    /// amount.
    /// </summary>
    public void PopulateWithInfo(string Amount, string img)
    {
        Text.text = Amount;
        var icon = Player.Instance.config.resouceTypes.Find(x => x.Type == img);
        if (icon == null)
            return;
        var resourceGraphics = GameController.Instance.graphics.GetItemIconUI(icon.GraphicPartName);
        if (resourceGraphics == null)
            return;
        this.img.sprite = resourceGraphics.Item1;
        this.img.material = resourceGraphics.Item2;
    }
}
