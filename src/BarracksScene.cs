/*
 * Barracks screen: on start it gives the tab bar a reference to this scene, shows the bar unless
 * tutorMode is set, and wires the home button to load City.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CCGKit;
using System;
using UnityEngine.SceneManagement;
using CCGKit.GUI;

public class BarracksScene : BaseScene
{
    [SerializeField]
    public GameObject Stash;
    [SerializeField]
    public GameObject TabsBar;
    public Button HomeButton;
    public ExpToLevel ExpToLevelDictionary;
    public int ImprovementCardCostModifier;

    public bool tutorMode = false;

    private void Start()
    {
        TabsBar.GetComponent<TabController>().scene = this;
        // In tutorMode the tab bar keeps the active state it already had in the scene.
        if (!tutorMode)
            TabsBar.SetActive(true);
        HomeButton.onClick.AddListener(() =>
        {
            LoadSceneAsync("City", LoadSceneMode.Single);
           
        });

        Debug.Log("Start");
    }

    void OnDestroy()
    {
        tutorMode = false;
    }

}
