/// <summary>
/// Four priority values, CameraMovement to UIObject, valued 0 to 3 in order.
/// </summary>
public enum FocusPriority
{
    CameraMovement,
    InteractiveObject,
    InventoryItem,
    UIObject,
}
