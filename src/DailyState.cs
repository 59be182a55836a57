/// <summary>
/// The states a daily race day can show, as DailyManager.GetState reports them.
/// </summary>
public enum DailyState {
    Inactive,
    Active,
    ActiveFailed,
    Completed,
    Failed
}
