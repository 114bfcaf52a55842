/// <summary>
/// Holds three strings behind plain get/set pairs, all starting null, with no checks or side
/// effects.
/// </summary>
public sealed class TextValues
{
    private string firstValue;
    private string secondValue;
    private string thirdValue;

    public string GetFirstValue() => firstValue;

    public void SetFirstValue(string value) => firstValue = value;

    public string GetSecondValue() => secondValue;

    public void SetSecondValue(string value) => secondValue = value;

    public string GetThirdValue() => thirdValue;

    public void SetThirdValue(string value) => thirdValue = value;
}
