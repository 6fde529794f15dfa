using UnityEngine;
using UnityEngine.UI;
public class MapTargetIcon : MonoBehaviour {
    int num;
    /// <summary>
    /// Unity serializes this public array, so it is filled in the Inspector.
    /// </summary>
    public Sprite[] targetSprite;
private void OnEnable() {
    }
    // Update is called once per frame
    void Update () {
    }
}
