/// <summary>
/// Choices for a popup already present: skip, reopen or close it.
/// </summary>
public enum PopupBehavior {
	SkipIfAlreadyPresent = 0,
	ReopenIfAlreadyPresent,
	CloseIfAlreadyPresent
}
