#pragma warning disable
#nullable disable

internal sealed class ProjectInfo {
    public string Name;
    public string Key;
    public string Token;
}
