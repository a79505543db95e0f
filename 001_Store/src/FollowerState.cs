/// <summary>
/// Five internal state values, Approaching through WaitingForTarget, valued 0 to 4.
/// </summary>
internal enum FollowerState
{
    Approaching,
    IdleIn,
    IdleLoop,
    IdleOut,
    WaitingForTarget
}
