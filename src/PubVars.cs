/*
 * Static screen metrics. InitializeVars must run before the derived fields are read, because until
 * then they stay 0.
 */
using UnityEngine;

public static class PubVars
{
    public static float baseCameraOffset = 0f;

    public static float scrWidth;
    public static float scrHeight;


    public static int pixelDensity = 1;

    public static float baseWidth = 720;
    public static float baseHeight = 1280;
    public static float baseAspect;
    public static float scrAspect;


    public static float scrRate;

    public static float CameraOffset;

    public static void InitializeVars()
    {
        scrWidth = Screen.width;
        scrHeight = Screen.height;

        // Compares the screen's height/width ratio with the base 1280/720. A 1080x2340 screen
        // gives about 2.167 / 1.778 ≈ 1.22.
        baseAspect = PubVars.baseHeight / PubVars.baseWidth;
        scrAspect = scrHeight / scrWidth;
        scrRate = scrAspect / baseAspect;

        CameraOffset = baseCameraOffset * scrRate;
    }
}
