using Point3 = Vector32;

internal interface IDrawingElement : INamedGuidItem
{
    Point3 GetStartPoint();

    Point3 GetEndPoint();

    double GetLength();

    bool IsHidden();
}
