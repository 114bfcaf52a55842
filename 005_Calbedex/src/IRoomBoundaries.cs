/*
 * Named room extent given as WPF Vector3D minimum and maximum points, a height and a closed flag.
 */
using System.Windows.Media.Media3D;
internal interface IRoomBoundaries : INamedItem
{
    Vector3D GetMinPoint();
    Vector3D GetMaxPoint();
    double GetHeight();
    bool IsClosed();
}
