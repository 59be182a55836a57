// Stand-in for Unity's UnityEngine.Animations namespace, which src/ModulBuilder.cs imports and does not use.
namespace UnityEngine.Animations {
    public enum Axis { None }
}
