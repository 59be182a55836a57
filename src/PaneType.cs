/// <summary>
/// Pane indexes: MenuControl.ShowPane casts each value to its slot in the panes array.
/// </summary>
public enum PaneType {
    Map,
    Garage,
    Customize
}
