internal sealed class PacketDecoder : ObjectStoreBase
{
    public PacketDecoder() : base(null, null)
    {
    }

    #region Class - Override Methods

    public override IStreamReader LoadFromBytes(byte[] array, DecodeOptions decodeOptions)
    {
        if (array is not null)
        {
            if (array.Length != 0)
            {
                return new FreeTypeGlyphSource(FontLibrary, 72u, array, decodeOptions);
            }
        }
        return null;
    }

    // This store reads only the fonts that a drawing embeds; it has none to find by name.
    public override IStreamReader CreateFromName(string name, bool isHidden, bool isLocked)
    {
        return null;
    }

    public override bool SupportsCreateFromName()
    {
        return false;
    }
    #endregion
}
