/// <summary>
/// A group of four strings.
/// </summary>
public struct StringQuad
{
    /// <summary>
    /// The first value.
    /// </summary>
    public string FirstValue;

    /// <summary>
    /// The second value.
    /// </summary>
    public string SecondValue;

    /// <summary>
    /// The third value.
    /// </summary>
    public string ThirdValue;

    /// <summary>
    /// The fourth value.
    /// </summary>
    public string FourthValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="StringQuad"/> struct.
    /// </summary>
    /// <param name="firstValue">
    /// The first value.
    /// </param>
    /// <param name="secondValue">
    /// The second value.
    /// </param>
    /// <param name="thirdValue">
    /// The third value.
    /// </param>
    /// <param name="fourthValue">
    /// The fourth value.
    /// </param>
    public StringQuad(string firstValue, string secondValue, string thirdValue, string fourthValue)
    {
        FirstValue = firstValue;
        SecondValue = secondValue;
        ThirdValue = thirdValue;
        FourthValue = fourthValue;
    }
}
