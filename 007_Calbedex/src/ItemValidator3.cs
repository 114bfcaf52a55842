using System.Collections.Generic;

/// <summary>
/// Validator for drawing upload sessions.
/// </summary>
internal sealed class ItemValidator3 : ValidatorBase<DrawingUploadSession>
{
	/// <summary>
	/// Declared but never assigned here, so it stays null.
	/// </summary>
	private readonly List<string> entries;
}
