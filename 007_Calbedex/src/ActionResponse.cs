/// <summary>
/// Carries the kind of the action's response.
/// </summary>
internal sealed class ActionResponse : ContentBase {
	public ActionResponseKind ResponseEnum;
}
