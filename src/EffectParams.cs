/*
 * Holds a Directed flag for other components to read; Start and Update do nothing.
 */
using UnityEngine;

public class EffectParams : MonoBehaviour
{
    [SerializeField]
    public bool Directed;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
