/// <summary>
/// Holds four doubles, a minimum and a maximum for X and for Y, behind plain get and set pairs; the
/// setters do no checking, so nothing keeps a minimum at or below its maximum.
/// </summary>
internal sealed class Bounds2
{
    private double minX;
    private double minY;
    private double maxX;
    private double maxY;

    public double GetMinX()
    {
        return minX;
    }

    public void SetMinX(double value)
    {
        minX = value;
    }

    public double GetMinY()
    {
        return minY;
    }

    public void SetMinY(double value)
    {
        minY = value;
    }

    public double GetMaxX()
    {
        return maxX;
    }

    public void SetMaxX(double value)
    {
        maxX = value;
    }

    public double GetMaxY()
    {
        return maxY;
    }

    public void SetMaxY(double value)
    {
        maxY = value;
    }
}
