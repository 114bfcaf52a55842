/*
 * Checks a trimmed name of 5 to 12 characters for a digit run between the last tilde and the last
 * dot, plus a 1–3 character extension.
 */
using System;

#nullable disable

internal sealed class SheetNumberValidator
{
  public static bool IsValidSheetNumber(string fileName)
  {
    if (string.IsNullOrWhiteSpace(fileName))
      return false;
    string input = fileName.Trim();
    int length = input.Length;
    if (length < 5 || length > 12 || !input.Contains(ResourceStringLoader.LookupString(1372474453)) || !input.Contains(ResourceStringLoader.LookupString(1372527539)))
      return false;
    int num1 = input.LastIndexOf('~');
    int num2 = input.LastIndexOf('.');
    int num3 = length - num2 - 1;
    // Example: "AB~12.pdf" gives tilde 2, dot 5 and extension length 9-5-1=3, so it passes, and
    // "12" holds only digits. "A~.txt" leaves an empty run, which the loop accepts.
    if (num1 >= num2 || Math.Abs(num1 - num2) < 1 || num1 < 1 || num1 > 6 || num2 > 8 || num3 < 1 || num3 > 3)
      return false;
    foreach (char ch in input.Substring(num1 + 1, num2 - num1 - 1).ToCharArray())
    {
      if (!char.IsDigit(ch))
        return false;
    }
    return true;
  }
}
