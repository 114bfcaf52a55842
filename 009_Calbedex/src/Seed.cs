/// <summary>
/// Holds one public, writable static integer, starting at a fixed constant.
/// </summary>
internal sealed class Seed
{
	public static int Value = 734003200;
}
