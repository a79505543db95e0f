/// <summary>
/// Three event kinds, ButtonClick, ButtonDown and ButtonUp, with values 0 to 2.
/// </summary>
public enum CustomEvent
{
    ButtonClick,
    ButtonDown,
    ButtonUp
}
