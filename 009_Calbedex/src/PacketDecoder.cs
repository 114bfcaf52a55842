internal sealed class PacketDecoder : ObjectStoreBase
{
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

    public override bool SupportsCreateFromName()
    {
        return false;
    }
    #endregion
}
