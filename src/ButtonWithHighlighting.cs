using UnityEngine;
using DG.Tweening;
using TMPro;
using CCGKit;

/// <summary>
/// Carries Inspector references only; Awake, Start and Update hold no logic.
/// </summary>
public class ButtonWithHighlighting : MonoBehaviour
{
    public CanvasGroup Circles;
    public TextMeshProUGUI bower;
    public Vector3 startScale;

    private void Awake()
    {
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
