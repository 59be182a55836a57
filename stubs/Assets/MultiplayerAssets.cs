// Placeholder content (blank art) for the Multiplayer area: none of its own, since the opponent boxes are built into
// RaceAssets' race HUD and loader.
public static class MultiplayerAssets {
    public static void Register() {}
}
