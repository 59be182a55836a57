/*
 * A car choice with its looks; it is valid only when it names an id.
 */
using System;

[Serializable]
public class CarDescriptor {
    public string id;
    public int colorId;
    public string decalId;
    public int decalColorId;
    public string partGroupId;

    public bool IsValid() {
        return !string.IsNullOrEmpty(id);
    }
}
