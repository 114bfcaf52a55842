/// <summary>
/// Base class that reads and writes the first two slots of a char buffer, which subclasses must
/// allocate with at least two elements.
/// </summary>
internal abstract class TwoCharBuffer
{
    protected char[] buffer;

    public char GetFirstChar()
    {
        return buffer[0];
    }
    public void SetFirstChar(char value)
    {
        buffer[0] = value;
    }

    public char GetSecondChar()
    {
        return buffer[1];
    }
    public void SetSecondChar(char value)
    {
        buffer[1] = value;
    }
}
