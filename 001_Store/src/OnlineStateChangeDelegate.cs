/// <summary>
/// Void callback signature that receives a single bool online flag.
/// </summary>
public delegate void OnlineStateChangeDelegate(bool _online);
