/// <summary>
/// Fire invokes a parameterless event only when it has subscribers.
/// </summary>
public static class EventExtensions {
    public delegate void EventDelegate();

    public static void Fire(this EventDelegate eventDelegate) {
        if (eventDelegate != null) eventDelegate();
    }
}
