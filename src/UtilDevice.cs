/*
 * Static helpers over Unity's Application and Screen APIs for frame rate, orientation, screen size
 * and UI scale. Android and iOS players read sizes from Screen.currentResolution, and every other
 * platform reads Screen.width and Screen.height. No state is kept beyond the public static fields.
 */
using UnityEngine;

public class UtilDevice : MonoBehaviour
{
    public static int BaseWidth = 720;
    public static int BaseHeight = 1280;
    public static bool IsInitAnalytics = false;

    public static void SetTargetFrame(int frame)
    {
        Application.targetFrameRate = frame;
    }

    public static void SetScreen(ScreenOrientation orientation)
    {
        Screen.orientation = orientation;

        // -1 is Unity's SleepTimeout.NeverSleep, so the display stays on once the orientation is
        // set.
        Screen.sleepTimeout = -1;
    }

    public static int GetScreenWidth()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer )
        {
            return Screen.currentResolution.width;
        }
        else
            return Screen.width;
    }
    public static int GetScreenHeight()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer )
        {
            return Screen.currentResolution.height;
        }
        else
            return Screen.height;
    }

    public static float GetUIScaleRate()
    {
        // Divides the fixed height by the current screen height, e.g. 1280 / 1920 gives about
        // 0.667; float division means a zero height yields infinity rather than an exception.
        return (float)BaseHeight / (float)GetScreenHeight();
    }

    public static int GetOffsetHeight()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer )
        {
            // On mobile this is the window height minus the display resolution height; other
            // platforms get 0.
            return Screen.height - Screen.currentResolution.height;
        }

        return 0;
    }

    public static bool IsMobileDevice()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer )
        {
            return true;
        }

        return false;
    }

}
