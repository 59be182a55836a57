using UnityEngine;

/// <summary>
/// Shows the menu's christmas decoration while the xmas killswitch is on.
/// </summary>
public class XmasDecoration : MonoBehaviour {
    public GameObject decoration;

    private XmasKillswitchFetcher fetcher;

    private void Update() {
        if (!fetcher) fetcher = FindObjectOfType<XmasKillswitchFetcher>();
        decoration.SetActive(fetcher && fetcher.xmasEnabled);
    }
}
