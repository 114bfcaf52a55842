/// <summary>
/// Mutable pairing of a numeric amount with a text label through get/set accessor pairs.
/// </summary>
public sealed class ValuePair
{
    private double _amount;
    private string _label;

    public double GetAmount() {
        return _amount;
    }
    public void SetAmount(double amount) {
        _amount = amount;
    }
    public string GetLabel() {
        return _label;
    }
    public void SetLabel(string label) {
        _label = label;
    }
}
