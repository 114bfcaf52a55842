using System;

/// <summary>
/// Style simulation asked of a font reader. The values are those of WPF's StyleSimulations, so a
/// font opened through WPF and one opened through FreeType get the same style. A glyph's hidden
/// flag asks for italic and its locked flag for bold, as CreateFromName reads them.
/// </summary>
[Flags]
public enum DecodeOptions
{
    None = 0,
    Bold = 1,
    Italic = 2,
    Locked = Bold,
    Hidden = Italic,
}
