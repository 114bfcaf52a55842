/// <summary>
/// Loads a font from raw bytes as a FreeTypeFace built with fontLibrary, 72u and the given flags.
/// Null or empty data returns null, and IsSupported always reports false.
/// </summary>
internal sealed class BinaryMessageHandler : CacheStore
{
    public override IGeometryReader LoadFont(byte[] data, FontFlags flags)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }
        return new FreeTypeFace(fontLibrary, 72u, data, flags);
    }

    public override bool IsSupported()
    {
        return false;
    }
}
