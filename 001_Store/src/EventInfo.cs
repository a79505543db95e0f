/// <summary>
/// Argument of a UI callback: the listener that fired and its user data.
/// </summary>
public class EventInfo
{
    public EventListener caller;
    public EventListener.UserData userData;

    public EventInfo(EventListener _caller)
    {
        caller = _caller;
        userData = _caller.userData;
    }
}
