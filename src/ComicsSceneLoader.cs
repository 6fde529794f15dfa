/*
 * At start, gets a comics prefab and its localisation from the graphics controller. It creates the
 * prefab under this object's parent, passes the localisation to its ComicsScene and starts it. The
 * copy is destroyed together with this object.
 */
using CCGKit;
using UnityEngine;

public class ComicsSceneLoader : MonoBehaviour
{
    private GameObject comicsObject;
    private void Start()
    {
        var sceneAndLoc = GameController.Instance.graphics.GetComics();
        GameObject comicsScene = Instantiate(sceneAndLoc.Item1, transform.parent);
        var cScene = comicsScene.GetComponentInChildren<ComicsScene>();
        cScene.Localisation = sceneAndLoc.Item2;
        cScene.StartComics();
        comicsObject = comicsScene;
    }

    private void OnDestroy()
    {
        // The copy hangs off the parent, not this object, so it has to be destroyed here.
        Destroy(comicsObject);
    }

    void Update()
    {
        
    }
}
