/// <summary>
/// One focus holder at a time. A request wins when nothing holds the focus or the holder asked
/// with a lower priority; the winner gets OnGetFocus at once. While locked no request wins.
/// </summary>
public static class FocusManager
{
    public static bool locked { get; private set; }

    private static IFocusHandler holder;
    private static FocusPriority holderPriority;

    public static void RequestFocus(IFocusHandler _handler, FocusPriority _priority)
    {
        if (locked || (holder != null && holder != _handler && holderPriority >= _priority))
        {
            return;
        }

        holder = _handler;
        holderPriority = _priority;
        _handler.OnGetFocus();
    }

    public static void ReleaseFocus(IFocusHandler _handler)
    {
        if (holder == _handler)
        {
            holder = null;
        }
    }

    public static bool IsFocusEmpty()
    {
        return holder == null;
    }

    public static void SetLocked(bool _locked)
    {
        locked = _locked;
    }
}
