/// <summary>
/// Holds a connection's name, path and source; it starts visible.
/// </summary>
internal sealed class ConnectionOptions
{
	internal string name;

	internal string path;

	internal string source;

	internal bool isVisible = true;
}
