// Stand-in for Unity's UnityEngine.UI namespace, which src/FuelCountdownDisplay.cs imports and does not use.
namespace UnityEngine.UI {
    public class Text : Behaviour { }
}
