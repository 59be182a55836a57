using UnityEngine;

public static class Device {
    private const int DecentMemoryMB = 2048;

    public static float ScreenAspectRaw {
        get { return Screen.width / (float)Screen.height; }
    }

    /// <summary>
    /// The long side over the short side, whichever way the screen is held.
    /// </summary>
    public static float UIRange {
        get { return Mathf.Max(Screen.width, Screen.height) / (float)Mathf.Min(Screen.width, Screen.height); }
    }

    public static bool IsHardwareDecent() {
        return SystemInfo.systemMemorySize >= DecentMemoryMB;
    }

    public static bool IsConnected() {
        return Connectivity.IsInternetConnected();
    }
}
