/// <summary>
/// Holds four independent double values, A to D, each read and written through its own getter and
/// setter pair. Nothing validates or relates the values, and each starts at zero until set.
/// </summary>
internal sealed class QuadValues
{
    #region Getter / -Setter
    public double GetValueA()
    {
        return valueA;
    }

    public void SetValueA(double value)
    {
        valueA = value;
    }

    public double GetValueB()
    {
        return valueB;
    }

    public void SetValueB(double value)
    {
        valueB = value;
    }

    public double GetValueC()
    {
        return valueC;
    }

    public void SetValueC(double value)
    {
        valueC = value;
    }

    public double GetValueD()
    {
        return valueD;
    }

    public void SetValueD(double value)
    {
        valueD = value;
    }
    #endregion

    #region Private Fields
    private double valueA;
    private double valueB;
    private double valueC;
    private double valueD;
    #endregion Private Fields
}
