/// <summary>
/// Base class for gesture recognizers that need individual finger positions & deltas
/// </summary>
public abstract class MultiFingerGestureRecognizer : GestureRecognizer
{
    /// <summary>
    /// Get/set start position
    /// </summary>
    protected UnityEngine.Vector2[] StartPosition
    {
        get { return startPos; }
        set { startPos = value; }
    }

    /// <summary>
    /// Get/set position
    /// </summary>
    protected UnityEngine.Vector2[] Position
    {
        get { return pos; }
        set { pos = value; }
    }

    public int RequiredFingerCount
    {
        get { return GetRequiredFingerCount(); }
    }

    protected override void Start()
    {
        base.Start();

        // The position arrays stay null until this runs, so GetPosition and GetStartPosition
        // cannot be used before Start.
        OnFingerCountChanged( GetRequiredFingerCount() );
    }

    protected void OnFingerCountChanged( int fingerCount )
    {
        // Both arrays are replaced with fresh zeroed ones, and earlier positions are dropped. Call
        // this again whenever the finger count changes so that indices 0 to fingerCount-1 stay
        // valid.
        StartPosition = new UnityEngine.Vector2[ fingerCount ];
        Position = new UnityEngine.Vector2[ fingerCount ];
    }

    /// <summary>
    /// The index must be below the count last passed to OnFingerCountChanged.
    /// </summary>
    public UnityEngine.Vector2 GetPosition( int index ) { return pos[ index ]; }
    public UnityEngine.Vector2 GetStartPosition( int index ) { return startPos[ index ]; }

    private UnityEngine.Vector2[] pos;
    private UnityEngine.Vector2[] startPos;
}
