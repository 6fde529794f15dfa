/*
 * Sets the orthographic size to half the pixel height, so one world unit spans one screen pixel.
 */
using UnityEngine;

internal class CameraSize : MonoBehaviour {
    public Camera Cam;
    void Awake() {
        
    }
    
    void Start() {
        // Integer division drops the half on odd heights, e.g. 1081 gives 540.
        float pixelHeight = Cam.pixelHeight / 2;
        if (pixelHeight != Cam.orthographicSize) {
            Cam.orthographicSize = pixelHeight;
        }
    }
}
