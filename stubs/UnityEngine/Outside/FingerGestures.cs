// Stand-in for the FingerGestures touch-gesture plug-in: a small working replacement. Add the
// FingerGestures component to a DontDestroyOnLoad object; every frame it reads one finger from the
// engine's Input (the first touch, else mouse button 0) and raises the static gesture events:
// move begin/move, drag begin/move/end once the finger has left a small radius, a swipe on release
// when the move was long and fast enough (direction by the dominant axis, screen y up), finger up,
// then OnFingersUpdated. Positions are screen pixels, origin bottom-left.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public interface IFingerList
	{
		int Count { get; }
	}

	public delegate void FingerPosDelegate(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDragBeginDelegate(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveDelegate(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerUpDelegate(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void DragBeginDelegate(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveDelegate(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndDelegate(Vector2 fingerPos);
	public delegate void SwipeDelegate(Vector2 startPos, SwipeDirection direction, float velocity);
	public delegate void FingersUpdatedDelegate();

	public static event FingerPosDelegate OnFingerMoveBegin;
	public static event FingerPosDelegate OnFingerMove;
	public static event FingerUpDelegate OnFingerUp;
	public static event FingerDragBeginDelegate OnFingerDragBegin;
	public static event FingerDragMoveDelegate OnFingerDragMove;
	public static event FingerPosDelegate OnFingerDragEnd;
	public static event DragBeginDelegate OnDragBegin;
	public static event DragMoveDelegate OnDragMove;
	public static event DragEndDelegate OnDragEnd;
	public static event SwipeDelegate OnSwipe;
	public static event FingersUpdatedDelegate OnFingersUpdated;

	class FingerList : IFingerList
	{
		public int Count { get; set; }
	}

	static readonly FingerList touches = new FingerList();
	/// <summary>The fingers touching the screen this frame.</summary>
	public static IFingerList Touches { get { return touches; } }

	internal static void ResetState()
	{
		OnFingerMoveBegin = OnFingerMove = OnFingerDragEnd = null; OnFingerUp = null;
		OnFingerDragBegin = null; OnFingerDragMove = null; OnDragBegin = null; OnDragMove = null; OnDragEnd = null;
		OnSwipe = null; OnFingersUpdated = null; touches.Count = 0;
	}

	bool down, moved, dragging;
	Vector2 startPos, lastPos;
	float downTime;

	void Update()
	{
		bool pressed = false, released = false;
		Vector2 pos = lastPos;
		if (Input.touchCount > 0)
		{
			Touch t = Input.GetTouch(0);
			pos = t.position;
			pressed = true;
			released = t.phase == TouchPhase.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			pos = Input.mousePosition;
			pressed = true;
		}

		if (pressed && !down)
		{
			down = true; moved = false; dragging = false;
			startPos = lastPos = pos;
			downTime = Time.time;
		}
		if (down)
		{
			if (pos != lastPos) Moved(pos);
			if (released || !pressed) Up(pos);
		}

		touches.Count = down ? 1 : 0;
		if (OnFingersUpdated != null) OnFingersUpdated();
	}

	void Moved(Vector2 pos)
	{
		Vector2 delta = pos - lastPos;
		if (!moved)
		{
			moved = true;
			if (OnFingerMoveBegin != null) OnFingerMoveBegin(0, pos);
		}
		if (OnFingerMove != null) OnFingerMove(0, pos);
		if (!dragging && (pos - startPos).magnitude > 8f)	// pixels before a drag begins
		{
			// The first drag move carries everything moved since the finger went down.
			dragging = true;
			delta = pos - startPos;
			if (OnFingerDragBegin != null) OnFingerDragBegin(0, pos, startPos);
			if (OnDragBegin != null) OnDragBegin(pos, startPos);
		}
		lastPos = pos;
		if (dragging)
		{
			if (OnFingerDragMove != null) OnFingerDragMove(0, pos, delta);
			if (OnDragMove != null) OnDragMove(pos, delta);
		}
	}

	void Up(Vector2 pos)
	{
		down = false;
		float held = Time.time - downTime;
		if (dragging)
		{
			if (OnFingerDragEnd != null) OnFingerDragEnd(0, pos);
			if (OnDragEnd != null) OnDragEnd(pos);
		}
		Vector2 move = pos - startPos;
		float velocity = move.magnitude / Mathf.Max(held, Time.deltaTime, 0.001f);
		if (move.magnitude >= 50f && velocity >= 200f && OnSwipe != null)	// swipe: pixels, pixels/second
		{
			SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
				? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
				: (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
			OnSwipe(startPos, dir, velocity);
		}
		if (OnFingerUp != null) OnFingerUp(0, pos, held);
	}
}

/// <summary>Base of the gesture recognizers: a component fed by FingerGestures that needs a number of fingers.</summary>
public abstract class GestureRecognizer : MonoBehaviour
{
	protected virtual void Start() { }
	protected abstract int GetRequiredFingerCount();
}
