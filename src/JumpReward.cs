using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JumpReward : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public Image img;
    /// <summary>
    /// An unknown resource type or graphic leaves the old sprite beside the new amount.
    /// </summary>
    public void PopulateWithInfo(string Amount, string resourceType)
    {
        Text.text = Amount;
        var resource = Player.Instance.config.resouceTypes.Find(x => x.Type == resourceType);
        if (resource == null)
            return;
        var resourceGraphics = GameController.Instance.graphics.GetItemIconUI(resource.GraphicPartName);
        if (resourceGraphics == null)
            return;
        this.img.sprite = resourceGraphics.Item1;
        this.img.material = resourceGraphics.Item2;
    }
}
