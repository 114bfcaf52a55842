/// <summary>
/// Plain holder for a U/V rectangle and an enabled flag.
/// </summary>
internal sealed class BoundsRecord
{
    public double MinU;
    public double MinV;
    public double MaxU;
    public double MaxV;
    public bool IsEnabled;
}
