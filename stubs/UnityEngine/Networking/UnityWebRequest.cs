// Stand-in for Unity's UnityEngine.Networking namespace, which src/XmasKillswitchFetcher.cs imports and does not use.
namespace UnityEngine.Networking {
    public class UnityWebRequest { }
}
