/*
 * At start, fits this particle system's shape to the parent canvas in pixels, using rect size
 * times scaleFactor. ScaleToWindow sets the shape to full width and half height. ScaleToHight
 * keeps x and z, sets y to half height and raises the shape by a quarter height. AlignPosition
 * applies the same quarter-height raise.
 */
using UnityEngine;

public class ParticleWidth : MonoBehaviour
{
    private ParticleSystem PSystem;
    private Vector3 Scaler;
    private Vector3 Position;
    private ParticleSystem.ShapeModule shModule;
    private ParticleSystem.MainModule mainModule;

    public Canvas Parentcanvas;
    public bool AlignPosition;
    public bool ScaleToWindow;
    public bool ScaleToHight;
    void Start()
    {
        PSystem = GetComponent<ParticleSystem>();
        shModule = PSystem.shape;
        mainModule = PSystem.main;
        // E.g. a 1920x1080 rect at scaleFactor 0.5 gives scale (960, 270, 1) and a y offset of
        // 135.
        Scaler = new Vector3(Parentcanvas.GetComponent<RectTransform>().rect.width*Parentcanvas.scaleFactor,
            Parentcanvas.GetComponent<RectTransform>().rect.height*Parentcanvas.scaleFactor/2,1);
        Position = new Vector3(0 ,Parentcanvas.GetComponent<RectTransform>().rect.height*Parentcanvas.scaleFactor/4, 0);

        if (ScaleToWindow)
            shModule.scale = Scaler;
        if (ScaleToHight)
        {
            // Runs after ScaleToWindow, so with both flags on it keeps that width and only sets y.
            Scaler = shModule.scale;
            Scaler.y = Parentcanvas.GetComponent<RectTransform>().rect.height*Parentcanvas.scaleFactor/2;
            shModule.scale = Scaler;
            Position = new Vector3(0, Parentcanvas.GetComponent<RectTransform>().rect.height * Parentcanvas.scaleFactor / 4, 0);
            shModule.position = Position;
        }
        if(AlignPosition)
            shModule.position = Position;
        Debug.Log(shModule.scale.x);
    }

    void Update()
    {
        
    }
}
