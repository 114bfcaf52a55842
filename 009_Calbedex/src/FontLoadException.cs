using System;

/// <summary>
/// Thrown when a font's data opens but cannot serve as an outline font.
/// </summary>
public sealed class FontLoadException : Exception
{
    public FontLoadException(string message)
        : base(message)
    {
    }
}
