using System;
using System.Collections.Generic;

/// <summary>
/// Because CallbackOptions is a struct, Connect receives a copy, and later changes to a caller's
/// variable do not reach that session. IsEnabled is nullable, so null is a third state, separate
/// from false.
/// </summary>
public struct CallbackOptions
{
	public Action<string, Exception> ErrorCallback;

	public bool? IsEnabled;

	public Uri TargetUri;
}
