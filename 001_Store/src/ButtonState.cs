/// <summary>
/// Three button states, Idle, Pressed and Disabled, with default values 0 to 2.
/// </summary>
public enum ButtonState
{
    Idle,
    Pressed,
    Disabled
}
