/// <summary>
/// Resource class holding one label, looked up once when the type initializes.
/// </summary>
internal sealed class SettingsLabels : ResourceBase
{
	private static readonly string label = ResourceStringLoader.LookupString(1372520093);
}
