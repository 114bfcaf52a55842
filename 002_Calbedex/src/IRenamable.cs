#pragma warning disable
#nullable disable

internal interface IRenamable {
    string GetTitle();
    void SetTitle(string value);
}
