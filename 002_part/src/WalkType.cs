using UnityEngine;

/// <summary>
/// Different kind of walking inside a challenge
/// </summary>
public enum WalkType {
    None = 0,
    /// <summary>
    /// None and All share the range with the real gaits, so COUNT is 7 and includes them.
    /// </summary>
    All,
    Idle,
    Strode,
    Trod,
    Gallop,
    Reverse,
    COUNT
}
