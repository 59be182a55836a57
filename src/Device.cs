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

    /// <summary>
    /// Full graphics on decent hardware, the lowest otherwise.
    /// </summary>
    public static Quality GraphicsQuality {
        get { return IsHardwareDecent() ? Quality.High : Quality.Low; }
    }

    public static bool IsHardwareDecent() {
        return SystemInfo.systemMemorySize >= DecentMemoryMB;
    }

    public static bool IsConnected() {
        return Connectivity.IsInternetConnected();
    }
}
