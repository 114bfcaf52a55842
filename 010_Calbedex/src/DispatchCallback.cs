/// <summary>
/// Delegate taking a target, an argument array and float values, and returning an object.
/// </summary>
internal delegate object DispatchCallback(aol target, object[] arguments, float[] values);
