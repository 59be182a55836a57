/// <summary>
/// A car's numbers after its fitted upgrades, as the stat displays show them.
/// </summary>
public class CarStats {
    public int power;
    public int mass;
    public int grip;
    public float nitroTime;
    public int shiftTimeMs;
}
