/// <summary>
/// Result type that adds an ActionResponseKind to what FileOperationResult already carries.
/// </summary>
internal sealed class ActionResponse : FileOperationResult {
	public ActionResponseKind ResponseEnum;
}
