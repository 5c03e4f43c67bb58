/// <summary>
/// A method with no arguments and no result, stored and called later.
/// </summary>
public delegate void OnEndCallback();
