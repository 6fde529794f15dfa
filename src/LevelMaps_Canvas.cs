/*
 * A scene behaviour whose back button loads the scene named "Home"; its Start and Update do
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class LevelMaps_Canvas : BaseScene
{
    void Start()
    {
    }
    public void OnBackButtonPressed()
    {
        SceneManager.LoadScene("Home");
        Debug.Log("Click");
    }

    void Update()
    {
        
    }

}
