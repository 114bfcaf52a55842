// Stand-in for SharpFont (a FreeType binding): the flag and code sets the add-in passes or compares, with FreeType's values.
using System;

namespace SharpFont
{
    [Flags]
    public enum LoadFlags
    {
        Default = 0
    }

    public enum LoadTarget
    {
        Normal = 0
    }

    public enum KerningMode
    {
        Default = 0
    }

    [Flags]
    public enum StyleFlags
    {
        None = 0,
        Italic = 1,
        Bold = 2
    }

    /// <summary>FreeType's four-letter encoding tags.</summary>
    public enum Encoding : uint
    {
        None = 0,
        MicrosoftSymbol = ('s' << 24) | ('y' << 16) | ('m' << 8) | 'b'
    }

    /// <summary>FreeType error codes (fterrdef.h); others come through as their number.</summary>
    public enum Error
    {
        Ok = 0x00,
        ExecutionTooLong = 0x8B
    }
}

namespace SharpFont.TrueType
{
    public enum PlatformId : ushort
    {
        Microsoft = 3
    }
}
