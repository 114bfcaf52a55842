/// <summary>
/// Lowercases the first character of a string unless its second character is uppercase; the four
/// instance methods all return the same result as ToCamelCaseCore.
/// </summary>
internal sealed class CamelCaser
{
    public string ToCamelCase(string value)
    {
        return ToCamelCaseCore(value);
    }

    public string ToCamelKey(string value)
    {
        return ToCamelCaseCore(value);
    }

    public string ToCamelLabel(string value)
    {
        return ToCamelCaseCore(value);
    }

    public string ToCamelName(string value)
    {
        return ToCamelCaseCore(value);
    }

    public static string ToCamelCaseCore(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        // "Name" becomes "name", while "ID" and the single character "A" stay as they are.
        bool keep = value.Length <= 1 || char.IsUpper(value, 1);
        if (!keep)
            return value.Substring(0, 1).ToLower() + value.Substring(1);
        return value;
    }
}
