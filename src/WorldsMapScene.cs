/*
 * Holds inspector references for the worlds map: the stash, the tabs bar, the experience-to-level
 * table and an improvement card cost modifier. Start only logs.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class WorldsMapScene : BaseScene
{
    [SerializeField]
    public GameObject Stash;
    [SerializeField]
    public GameObject TabsBar;
    public ExpToLevel ExpToLevelDictionary;

    public int ImprovementCardCostModifier;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Start");
    }

    private void Update()
    {
    }
}
