/// <summary>
/// Car upgrade kinds; CustomizeAssets builds one upgrade row for each value.
/// </summary>
public enum UpgradeType {
    Tires,
    Nitro,
    Intake,
    Engine,
    Gearbox,
    Turbo,
    Body
}
