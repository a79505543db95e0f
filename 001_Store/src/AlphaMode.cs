/// <summary>
/// Two mode values, Pulse and CameraFade, backed by 0 and 1.
/// </summary>
public enum AlphaMode
{
	Pulse,
	CameraFade
}
