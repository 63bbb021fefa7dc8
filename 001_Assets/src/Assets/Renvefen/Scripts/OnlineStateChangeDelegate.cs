/// <summary>
/// Callback signature that takes one bool, the online state, and returns nothing.
/// </summary>
public delegate void OnlineStateChangeDelegate(bool _online);
