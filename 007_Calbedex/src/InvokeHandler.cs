/// <summary>
/// A delegate that takes a Vector3 target plus object and float arguments and returns an object.
/// </summary>
internal delegate object InvokeHandler(Vector3 target, object[] args, float[] values);
