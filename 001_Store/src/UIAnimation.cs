using UnityEngine;

/// <summary>
/// Slides its UIElement between the offset it starts with (shown) and that offset plus
/// hiddenOffset (hidden) in moveTimeSeconds of real time, so it also runs while the game is
/// paused. It starts hidden.
/// </summary>
[RequireComponent(typeof(UIElement))]
public class UIAnimation : MonoBehaviour
{
    private Vector2 hiddenOffset = new Vector2(0f, -768f);
    public float moveTimeSeconds = 0.3f;

    private UIElement uiElement;
    private Vector2 shownOffset;
    private Vector2 from;
    private Vector2 to;
    private float elapsed;
    private bool moving;

    protected void Awake()
    {
        uiElement = GetComponent<UIElement>();
        shownOffset = uiElement.offset;
        Reset();
    }

    /// <summary>
    /// Jumps to the hidden place, ready for Show.
    /// </summary>
    public void Reset()
    {
        to = shownOffset + hiddenOffset;
        Skip();
    }

    public void Show()
    {
        MoveTo(shownOffset);
    }

    public void Hide()
    {
        MoveTo(shownOffset + hiddenOffset);
    }

    /// <summary>
    /// Ends a running slide at its target.
    /// </summary>
    public void Skip()
    {
        uiElement.offset = to;
        moving = false;
    }

    private void MoveTo(Vector2 _target)
    {
        from = uiElement.offset;
        to = _target;
        elapsed = 0f;
        moving = true;
    }

    protected void Update()
    {
        if (moving == false)
        {
            return;
        }

        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= moveTimeSeconds)
        {
            Skip();
        }
        else
        {
            uiElement.offset = Vector2.Lerp(from, to, elapsed / moveTimeSeconds);
        }
    }
}
