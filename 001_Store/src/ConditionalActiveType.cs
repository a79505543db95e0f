/// <summary>
/// Two lowercase values, online and offline, backed by 0 and 1.
/// </summary>
public enum ConditionalActiveType
{
    online,
    offline
}
