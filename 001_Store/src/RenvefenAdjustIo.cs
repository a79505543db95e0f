using UnityEngine;

/// <summary>
/// Attribution tracking wrapper. No attribution service runs here, so events are only logged.
/// </summary>
public static class RenvefenAdjustIo
{
    /// <summary>
    /// An empty token (an item without tracking) tracks nothing.
    /// </summary>
    public static void LogEvent(string _token)
    {
        if (string.IsNullOrEmpty(_token))
        {
            return;
        }
        Debug.Log("AdjustIo: event " + _token);
    }

    public static void LogCustomEvent(string _name)
    {
        Debug.Log("AdjustIo: custom event " + _name);
    }
}
