/*
 * Turns a one-finger drag into a 2D axis. The first finger whose drag starts inside trackingArea
 * is tracked, and GetDelta returns its offset from the start point in screen fractions. The delta
 * is zero when another finger moves, when the tracked finger leaves the area, and after that
 * finger lifts. Gesture events are only subscribed while the component is enabled.
 */
using UnityEngine;

public class VirtualAxis : MonoBehaviour, IInputAxis
{
    private int startFingerIndex = -1;
    /// <summary>
    /// A normalised screen rect; the default covers the whole screen.
    /// </summary>
    public Rect trackingArea = new Rect(0f, 0f, 1f, 1f);

    private Vector2 fingerDownPos;

    private Vector2 delta;

    public Vector2 GetDelta()
    {
        return delta;
    }

    protected void OnEnable()
    {
        FingerGestures.OnFingerMoveBegin += OnDragStart;
        FingerGestures.OnFingerMove += OnMove;
        FingerGestures.OnFingerUp += OnFingerUp;
    }

    protected void OnDisable()
    {
        fingerDownPos = Vector2.zero;
        startFingerIndex = -1;

        FingerGestures.OnFingerMoveBegin -= OnDragStart;
        FingerGestures.OnFingerMove -= OnMove;
        FingerGestures.OnFingerUp -= OnFingerUp;
    }

    protected void OnDragStart(int _fingerIndex, Vector2 _fingerPos)
    {
        if (startFingerIndex != -1)
        {
            return;
        }

        Vector2 fingerPos = GetPos01(_fingerPos);
        if (trackingArea.Contains(fingerPos) == true)
        {
            fingerDownPos = fingerPos;
            startFingerIndex = _fingerIndex;
        }
    }

    protected void OnMove(int _fingerIndex, Vector2 _fingerPos)
    {
        // When the tracked finger is finger 0 and FocusManager reports focus, every move event is
        // ignored and the last delta is kept.
        if (startFingerIndex == 0)
        {
            if (FocusManager.IsFocusEmpty() == false)
            {
                return;
            }
        }

        Vector2 fingerPos = GetPos01(_fingerPos);

        // Example: a drag started at (0.5, 0.5) that reaches (0.6, 0.5) gives a delta of (0.1, 0).
        if ((_fingerIndex == startFingerIndex) && (trackingArea.Contains(fingerPos) == true))
        {
            // check if start point is valid
            delta = fingerPos - fingerDownPos;
        }
        else
        {
            delta = Vector2.zero;
        }
    }

    protected void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
    {
        if (_fingerIndex == startFingerIndex)
        {
            fingerDownPos = Vector2.zero;
            startFingerIndex = -1;
            delta = Vector2.zero;
        }
    }

    private Vector2 GetPos01(Vector2 _pos)
    {
        // Divides pixel coordinates by screen size; x 480 on a 960-pixel-wide screen gives 0.5.
        Vector2 result = new Vector2(_pos.x / Screen.width, _pos.y / Screen.height);
        return result;
    }
}
