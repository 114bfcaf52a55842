/*
 * Converts between Vector3 and two vec3 transfer types in both directions, copying X, Y and Z
 * unchanged. A null transfer object becomes Vector3.Zero(), and the reverse direction always
 * creates a new object.
 */
using App.Assets.Columns;

internal static class Vector3Extensions
{
    public static Vector3 ToVector3(this AppModels.BuildingModel2dUploadVec3 vector)
    {
        if (vector == null)
        {
            return Vector3.Zero();
        }
        Vector3 result = default(Vector3);
        result.X = vector.X;
        result.Y = vector.Y;
        result.Z = vector.Z;
        return result;
    }

    /// <summary>
    /// Same mapping as the overload above, for the drawing-info vector type.
    /// </summary>
    public static Vector3 ToVector3(this CadModelClient.DrawingInfoVec3 vector)
    {
        if (vector == null)
        {
            return Vector3.Zero();
        }
        Vector3 result = default(Vector3);
        result.X = vector.X;
        result.Y = vector.Y;
        result.Z = vector.Z;
        return result;
    }

    public static AppModels.BuildingModel2dUploadVec3 ToUploadVec3(this Vector3 vector)
    {
        return new AppModels.BuildingModel2dUploadVec3
        {
            X = vector.X,
            Y = vector.Y,
            Z = vector.Z
        };
    }

    /// <summary>
    /// Mirror of ToUploadVec3 for the drawing-info type.
    /// </summary>
    public static CadModelClient.DrawingInfoVec3 ToDrawingInfoVec3(this Vector3 vector)
    {
        return new CadModelClient.DrawingInfoVec3
        {
            X = vector.X,
            Y = vector.Y,
            Z = vector.Z
        };
    }
}
