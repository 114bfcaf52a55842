/*
 * Accepts a trimmed name only if it is 5 to 12 characters long, its last dash comes before its
 * last dot, and the text between them is all digits.
 */
using System;
using System.Linq;

internal sealed class CodeValidator
{
    public static bool IsValid(string sheetName)
    {
        if (string.IsNullOrWhiteSpace(sheetName))
            return false;
        var name = sheetName.Trim();
        var length = name.Length;
        if (length < 5 || length > 12 || !name.Contains("-") || !name.Contains("."))
            return false;
        var lastDash = name.LastIndexOf('-');
        var lastDot = name.LastIndexOf('.');
        // Counts the characters after the last dot; for "AB-12.3" this is 7 - 5 - 1 = 1.
        var observedVersion = length - lastDot - 1;
        if (lastDash >= lastDot || Math.Abs(lastDash - lastDot) < 1 || lastDash < 1 || lastDash > 6 || lastDot > 8 || observedVersion < 1 || observedVersion > 3)
            return false;
        // If the dot directly follows the dash, this span is empty and the check passes.
        foreach (var s in name.Substring(lastDash + 1, lastDot - lastDash - 1).ToCharArray())
        {
            if (!Char.IsDigit(s))
                return false;
        }
        return true;
    }
}
