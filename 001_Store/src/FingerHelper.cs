using UnityEngine;

/// <summary>
/// Base for behaviours reading touches themselves: UpdateFingers turns this frame's touches into
/// the OnFinger calls (finger id, screen position with the origin bottom-left, movement delta).
/// </summary>
public class FingerHelper : MonoBehaviour
{
    protected void UpdateFingers()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    OnFingerDown(touch.fingerId, touch.position);
                    break;
                case TouchPhase.Moved:
                    OnFingerMove(touch.fingerId, touch.position, touch.deltaPosition);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    OnFingerUp(touch.fingerId, touch.position);
                    continue;
            }
            // Every frame the finger is on the screen.
            OnFingerHoldDown(touch.fingerId, touch.position);
        }
    }

    protected virtual void OnFingerDown(int _fingerIndex, Vector2 _position)
    {
    }

    protected virtual void OnFingerUp(int _fingerIndex, Vector2 _position)
    {
    }

    protected virtual void OnFingerMove(int _fingerIndex, Vector2 _position, Vector2 _delta)
    {
    }

    protected virtual void OnFingerHoldDown(int _fingerIndex, Vector2 _position)
    {
    }
}
