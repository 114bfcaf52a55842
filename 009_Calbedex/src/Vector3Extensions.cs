/// <summary>
/// Copies a Vector32's X, Y and Z components into a new BuildingModel2dUploadVec3.
/// </summary>
internal static class Vector3Extensions
{
    public static BimApiClient.BuildingModel2dUploadVec3 ToUploadVec3(this Vector32 e)
    {
        var Model = new BimApiClient.BuildingModel2dUploadVec3();

        Model.X = e.X;
        Model.Y = e.Y;
        Model.Z = e.Z;

        return Model;
    }
}
