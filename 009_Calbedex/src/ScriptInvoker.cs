internal delegate object ScriptInvoker(FloatVector3 target, object[] arguments, float[] values);
