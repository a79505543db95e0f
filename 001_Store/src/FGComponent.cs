using UnityEngine;

/// <summary>
/// Base class for hooking up GestureRecognizers into MonoBehaviours
/// </summary>
public abstract class FGComponent : MonoBehaviour
{
    public delegate void EventDelegate<T>( T source ) where T : FGComponent;

    /// <summary>
    /// Called when all recognizers have been updated
    /// </summary>
    protected abstract void OnUpdate( FingerGestures.IFingerList touches );

    /// <summary>
    /// Optional MonoBehaviour virtuals
    /// </summary>
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Subscribes on enable and unsubscribes on disable, so a disabled component gets no finger
    /// updates. Overrides must call base.
    /// </summary>
    protected virtual void OnEnable()
    {
        FingerGestures.OnFingersUpdated += FingerGestures_OnFingersUpdated;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingersUpdated -= FingerGestures_OnFingersUpdated;
    }

    /// <summary>
    /// Forwards the current finger list to OnUpdate after each update.
    /// </summary>
    void FingerGestures_OnFingersUpdated()
    {
        OnUpdate( FingerGestures.Touches );
    }
}
