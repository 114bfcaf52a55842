/*
 * Holds three separate strings behind get and set pairs with no checks, so each getter returns
 * null until set.
 */
#pragma warning disable CA1416

internal sealed class StringSettings
{
    string firstValue;
    string secondValue;
    string thirdValue;

    public string GetFirstValue() { return firstValue; }
    public void SetFirstValue(string value) { firstValue = value; }

    public string GetSecondValue() { return secondValue; }
    public void SetSecondValue(string value) { secondValue = value; }

    public string GetThirdValue() { return thirdValue; }
    public void SetThirdValue(string value) { thirdValue = value; }


}
