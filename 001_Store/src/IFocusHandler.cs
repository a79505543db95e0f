/// <summary>
/// Single-method interface; implementers provide OnGetFocus, which takes no arguments and returns
/// nothing.
/// </summary>
public interface IFocusHandler {
	
	void OnGetFocus();
}
