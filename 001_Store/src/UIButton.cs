using UnityEngine;

/// <summary>
/// Clickable UI element: draws the texture of its state and, when clicked while not disabled and
/// not covered by a UIBlockingRect above it, fires the EventListeners on its object.
/// </summary>
[RequireComponent(typeof(UIElement))]
public class UIButton : MonoBehaviour
{
    public Texture2D textureIdle;
    public Texture2D texturePressed;
    public Texture2D textureSelected;
    public Texture2D textureDisabled;

    private ButtonState state = ButtonState.Idle;
    private bool selected;
    private UIElement uiElement;

    protected void Awake()
    {
        uiElement = GetComponent<UIElement>();
    }

    public void SetState(ButtonState _state)
    {
        state = _state;
    }

    public ButtonState GetState()
    {
        return state;
    }

    public void SetSelected(bool _selected)
    {
        selected = _selected;
    }

    public void SetTextures(Texture2D _idle, Texture2D _pressed, Texture2D _selected, Texture2D _disabled)
    {
        textureIdle = _idle;
        texturePressed = _pressed;
        textureSelected = _selected;
        textureDisabled = _disabled;
    }

    /// <summary>
    /// Points the EventListener of the button named _buttonName below _root (added if missing) at
    /// _target's method _callback.
    /// </summary>
    public static void SetButtonListener(GameObject _root, string _buttonName, GameObject _target, string _callback)
    {
        foreach (UIButton button in _root.GetComponentsInChildren<UIButton>(true))
        {
            if (button.name == _buttonName)
            {
                EventListener listener = button.GetComponent<EventListener>();
                if (listener == null)
                {
                    listener = button.gameObject.AddComponent<EventListener>();
                }
                listener.target = _target;
                listener.callback = _callback;
                return;
            }
        }
        Debug.LogError("UIButton: no button " + _buttonName + " below " + _root.name);
    }

    protected void OnGUI()
    {
        if (uiElement.enabled == false)
        {
            return;
        }

        Rect rect = uiElement.GetScreenRect();
        GUI.depth = 10000 - uiElement.zIndex;

        // A finger or mouse held on the button shows it pressed; the mouse position is measured
        // from the bottom, GUI rects from the top.
        if (state != ButtonState.Disabled)
        {
            Vector3 mouse = Input.mousePosition;
            bool held = Input.GetMouseButton(0) && rect.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
            state = held ? ButtonState.Pressed : ButtonState.Idle;
        }

        Texture2D tex = GetTexture();
        if (tex != null)
        {
            GUI.DrawTexture(rect, tex);
        }

        if (GUI.Button(rect, string.Empty, GUIStyle.none) && state != ButtonState.Disabled && UIBlockingRect.IsBlocked(rect.center, uiElement.zIndex) == false)
        {
            foreach (EventListener listener in GetComponents<EventListener>())
            {
                listener.Fire();
            }
        }
    }

    private Texture2D GetTexture()
    {
        switch (state)
        {
            case ButtonState.Disabled:
                return textureDisabled;
            case ButtonState.Pressed:
                return texturePressed;
            default:
                return selected ? textureSelected : textureIdle;
        }
    }
}
