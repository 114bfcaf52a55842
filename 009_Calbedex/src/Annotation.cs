/// <summary>
/// One level sent to the platform for level mapping (IProjectApiService.GetMappedEntries): its
/// external id, name, elevation, whether it has 3D, its default drawing and its use.
/// </summary>
public sealed class Annotation
{
    private string externalId;
    private string name;
    private double elevation;
    private bool hasThreeD;
    private string defaultDrawingExternalId;
    private LevelKind userType;

    public string GetExternalId() => externalId;

    public void SetExternalId(string value) => externalId = value;

    public string GetName() => name;

    public void SetName(string value) => name = value;

    public double GetElevation() => elevation;

    public void SetElevation(double value) => elevation = value;

    public bool HasThreeD() => hasThreeD;

    public void SetHasThreeD(bool value) => hasThreeD = value;

    public string GetDefaultDrawingExternalId() => defaultDrawingExternalId;

    public void SetDefaultDrawingExternalId(string value) => defaultDrawingExternalId = value;

    public LevelKind GetUserType() => userType;

    public void SetUserType(LevelKind value) => userType = value;
}
