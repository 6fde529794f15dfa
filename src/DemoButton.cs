/*
 * Raises Click whenever Unity reports a press and release over this object's collider.
 */
using System;
using UnityEngine;

public class DemoButton : MonoBehaviour
{
    public event EventHandler Click;

    public void OnMouseUpAsButton()
    {
        var handler = Click;
        if (handler != null) handler(this, EventArgs.Empty);
    }
}
