using UnityEngine;

/// <summary>
/// While enabled, UIButtons with a lower zIndex under its rect (or anywhere, with checkFullscreen)
/// take no clicks. Immediate-mode GUI outside the UI kit, such as the news overlay, is not blocked.
/// </summary>
[RequireComponent(typeof(UIElement))]
public class UIBlockingRect : MonoBehaviour
{
    public bool checkFullscreen;

    public static bool IsBlocked(Vector2 _guiPos, int _zIndex)
    {
        foreach (UIBlockingRect block in (UIBlockingRect[])FindObjectsOfType(typeof(UIBlockingRect)))
        {
            UIElement element = block.GetComponent<UIElement>();
            if (block.enabled && element.zIndex > _zIndex && (block.checkFullscreen || element.GetScreenRect().Contains(_guiPos)))
            {
                return true;
            }
        }
        return false;
    }
}
