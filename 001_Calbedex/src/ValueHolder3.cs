/// <summary>
/// Mutable pair of an integer and a text value, each stored and returned as given with no checks.
/// </summary>
public sealed class ValueHolder3 {
    private int _number;
    private string _text;

    public int GetNumber() {
        return _number;
    }

    public void SetNumber(int value) {
        _number = value;
    }

    public string GetText() {
        return _text;
    }

    public void SetText(string value) {
        _text = value;
    }
}
