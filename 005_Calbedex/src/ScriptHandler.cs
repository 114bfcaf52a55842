/// <summary>
/// Delegate for script callbacks that take a context, object arguments and float values and return
/// an object.
/// </summary>
internal delegate object ScriptHandler(ScriptContext context, object[] arguments, float[] values);
