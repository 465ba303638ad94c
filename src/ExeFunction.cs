/// <summary>
/// Callback with no arguments (timeouts, finished downloads).
/// </summary>
public delegate void ExeFunction();
