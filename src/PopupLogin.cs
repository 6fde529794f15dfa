using UnityEngine;

/// <summary>
/// Manual login popup, opened when there is no saved login or the saved one is refused.
/// </summary>
public class PopupLogin : Popup
{
    [HideInInspector]
    public BaseScene scene;
}
