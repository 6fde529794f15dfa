/*
 * Finds the scene object named Shop at start and plays its OpenDoor animator state when
 * OpenTheDoor runs.
 */
using UnityEngine;

public class DoorOpen : MonoBehaviour
{
    private Component ShopAnimComponent;
    private GameObject Shop;
    private Animator ShopAnimator;
    void Start()
    {
        // GameObject.Find returns null when no active object is named Shop.
        ShopAnimator = GameObject.Find("Shop").GetComponent<Animator>();
    }
    
    private void OpenTheDoor()
    {
        ShopAnimator.Play("OpenDoor");
    }
}
