internal abstract class CharPair
{
    /// <summary>
    /// The delimiter, the quote, and the line breaks that also make a value need quoting.
    /// </summary>
    protected char[] chars = { ',', '"', '\r', '\n' };

    public char GetFirstChar()
    {
        return chars[0];
    }

    public void SetFirstChar(char value)
    {
        chars[0] = value;
    }

    public char GetSecondChar()
    {
        return chars[1];
    }

    public void SetSecondChar(char value)
    {
        chars[1] = value;
    }
}
