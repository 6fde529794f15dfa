using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CCGKit;
using DG.Tweening;

/// <summary>
/// Only holds the mini chat text and open button references set in the Inspector.
/// </summary>
public class ChatMiniUI : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI MiniText;
    [SerializeField] public Button openButton;
    // Start is called before the first frame update

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
