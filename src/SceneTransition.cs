/*
 * Switches to the scene named in SceneDestination when PerformTransition is called, using
 * SceneManager.LoadScene, which replaces the currently loaded scenes.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneTransition : MonoBehaviour
{
    
    public string SceneDestination;

    public float TransitionTime;

    
    public Color color = Color.black;

    public void PerformTransition()
    {
        SceneManager.LoadScene(SceneDestination);
    }

    void Start() { }

    void Update() { }
}
