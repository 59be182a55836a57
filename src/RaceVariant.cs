/// <summary>
/// Race kinds; Regular shares Influence's value, so the two are the same variant.
/// </summary>
public enum RaceVariant {
    Influence,
    Zone,
    Boss,
    Daily,
    Modified,
    Limited,
    Master,
    Tutorial,
    Versus,
    Regular = Influence
}
