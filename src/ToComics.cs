/*
 * Loads the scene named Comics, replacing the current one, when OnComicsButtonClick is called;
 * Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToComics : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void OnComicsButtonClick()
    {
        SceneManager.LoadScene("Comics");
    }
}
