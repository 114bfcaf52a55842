using System.Collections.Generic;

/// <summary>
/// A key made of parts, compared by its full key text.
/// </summary>
internal interface IPathKey : System.IEquatable<IPathKey>
{
	string GetKey();

	IReadOnlyList<string> GetParts();
}
