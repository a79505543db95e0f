/// <summary>
/// Single-method interface; implementers provide LateUIUpdate, which takes no arguments and returns
/// nothing.
/// </summary>
public interface ILateUIUpdate {

    void LateUIUpdate();
}
