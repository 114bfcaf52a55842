/// <summary>
/// Plain holder for six figures: minimum, maximum, average, variance, median and total. Each is
/// read and written through its own getter and setter. Nothing is computed or checked here, so all
/// values start at zero and agree with one another only as far as callers set them together.
/// </summary>
public sealed class Statistics
{
    private double _minimum;

    private double _maximum;

    private double _average;

    private double _variance;

    private double _median;

    private double _total;

    public double GetMinimum()
    {
        return _minimum;
    }

    public void SetMinimum(double value)
    {
        _minimum = value;
    }

    public double GetMaximum()
    {
        return _maximum;
    }

    public void SetMaximum(double value)
    {
        _maximum = value;
    }

    public double GetAverage()
    {
        return _average;
    }

    public void SetAverage(double value)
    {
        _average = value;
    }

    public double GetVariance()
    {
        return _variance;
    }

    public void SetVariance(double value)
    {
        _variance = value;
    }

    public double GetMedian()
    {
        return _median;
    }

    public void SetMedian(double value)
    {
        _median = value;
    }

    public double GetTotal()
    {
        return _total;
    }

    public void SetTotal(double value)
    {
        _total = value;
    }
}
