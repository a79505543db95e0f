/// <summary>
/// Base class for multi touch gestures that use averaged finger positions & deltas
/// </summary>
public abstract class AveragedGestureRecognizer : GestureRecognizer
{
    /// <summary>
    /// How many fingers does this recognizer require? At least 1.
    /// </summary>
    public int RequiredFingerCount = 1;

    /// <summary>
    /// Get/set the start position
    /// </summary>
    public UnityEngine.Vector2 StartPosition
    {
        // Only derived recognizers can set the start and current positions. Both begin at
        // Vector2.zero.
        get { return startPos; }
        protected set { startPos = value; }
    }

    /// <summary>
    /// Get/set the current position
    /// </summary>
    public UnityEngine.Vector2 Position
    {
        get { return pos; }
        protected set { pos = value; }
    }

    private UnityEngine.Vector2 startPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 pos = UnityEngine.Vector2.zero;

    /// <summary>
    /// Hands the base class the value of the public RequiredFingerCount field.
    /// </summary>
    protected override int GetRequiredFingerCount()
    {
        return RequiredFingerCount;
    }
}
