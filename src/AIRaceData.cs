/// <summary>
/// A race against an AI; adds nothing to RaceData.
/// </summary>
[System.Serializable]
public class AIRaceData : RaceData {
}
