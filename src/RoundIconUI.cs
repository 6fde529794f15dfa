using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the image for one round marker.
/// </summary>
public class RoundIconUI : MonoBehaviour
{
    public Image icon;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
