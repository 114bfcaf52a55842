/// <summary>
/// The float array travels alongside the object arguments instead of being boxed into them.
/// </summary>
internal delegate object ScriptCallback(ScriptHost host, object[] arguments, float[] values);
