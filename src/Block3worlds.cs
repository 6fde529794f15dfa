using System.Collections.Generic;
using UnityEngine;
using CCGKit;

/// <summary>
/// Holds a list of Transforms assigned in the Inspector.
/// </summary>
public class Block3worlds : MonoBehaviour
{
    public List<Transform> positions;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
