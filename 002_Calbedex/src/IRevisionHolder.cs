#pragma warning disable
#nullable disable

internal interface IRevisionHolder {
    int GetRevision();
}
