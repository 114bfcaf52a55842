#pragma warning disable
#nullable disable

public interface IValueStore {
    int GetRevision();
    void SetRevision(int p0);
    int? GetOptionalRevision();
    void SetOptionalRevision(int? p0);
    System.DateTime GetTimestamp();
    void SetTimestamp(System.DateTime p0);
}
