/// <summary>
/// Mutable two-dimensional point holding double X and Y coordinates.
/// </summary>
public struct Point2D
{
  public double X;

  public double Y;
}
