/// <summary>
/// Holds exactly three points, all unset until assigned; the array is public and can be replaced or
/// resized by callers.
/// </summary>
public class ComponentBuffer
{
    public Point2D[] elements = new Point2D[3];
}
