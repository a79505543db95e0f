/// <summary>
/// Two transition values, Fade and NoFade, backed by 0 and 1.
/// </summary>
public enum FixedCameraTransition
{
    Fade,
    NoFade,
}
