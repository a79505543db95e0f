/// <summary>
/// Sound setting shared with the store part (AtmoSoundPlayer); Game.MuteSound keeps it current.
/// </summary>
public static class SoundOptions {
	public static bool m_IsSoundMuted = false;
}
