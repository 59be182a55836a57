/// <summary>
/// Lets an object supply the action to run for the escape button.
/// </summary>
public interface IEscapeBackable {
    void EscapeButtonAction();
}
