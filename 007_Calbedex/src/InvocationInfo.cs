/// <summary>
/// Describes one method call: category, message, method, arguments and a handled flag.
/// </summary>
internal sealed class InvocationInfo {
	public string Category;
	public string Message;
	public System.Reflection.MethodBase Method;
	public object[] Arguments;
	public bool Handled;
}
