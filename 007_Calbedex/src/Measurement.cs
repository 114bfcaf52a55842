/// <summary>
/// Mutable pair of a numeric amount and a unit string, read and written through get and set
/// methods.
/// </summary>
public sealed class Measurement
{
    private double _amount;
    private string _unit;

    public double GetAmount()
    {
        return _amount;
    }

    public void SetAmount(double value)
    {
        _amount = value;
    }

    public string GetUnit()
    {
        return _unit;
    }

    public void SetUnit(string unit)
    {
        _unit = unit;
    }
}
