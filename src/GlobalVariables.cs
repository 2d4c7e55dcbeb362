/*
 * Static platform flags; the Apple TV check always returns false.
 */
using UnityEngine;

public class GlobalVariables {

    public static bool isAndroidTV = false;

    public static bool IsAppleTV
    {
        get
        {
            return false;
        }
    }
}
