internal abstract class CharPair
{
    /// <summary>
    /// Subclasses must assign an array of at least two chars before the accessors are called.
    /// </summary>
    protected char[] chars;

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
