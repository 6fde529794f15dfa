/*
 * Each frame, on a left click while the scene has no open popup, casts a zero-length 2D ray at the
 * cursor's world point and checks whether it hit this object's collider.
 */
using CCGKit;
using UnityEngine;

public class SummonSceneCard : MonoBehaviour
{
   public SummoneScene scene;
    public RuntimeCard card;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && scene.currentPopup == null)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {

                if (hit.collider.gameObject == gameObject)
                {

                }

            }
        }
    }
}
