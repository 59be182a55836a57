using UnityEngine;

/// <summary>
/// Marks a serialized field the inspector shows but does not let one edit.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute {
}
