/// <summary>
/// Font-face loader that wraps non-empty byte data in a FontFace, passing the shared library, 72
/// and the flags; it returns null for null or empty data, and CanLoad always reports false.
/// </summary>
internal sealed class FrameCodec : FontFaceLoader
{
	public override IFontMetrics CreateFace(byte[] data, LoadFlags flags)
	{
		if (data == null || data.Length == 0)
		{
			return null;
		}
		return new FontFace(fontLibrary, 72u, data, flags);
	}

	public override bool CanLoad()
	{
		return false;
	}
}
