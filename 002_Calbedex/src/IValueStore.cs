#pragma warning disable
#nullable disable

public interface IValueStore {
    int GetRevision();
    void SetRevision(int value);
    int? GetOptionalRevision();
    void SetOptionalRevision(int? value);
    System.DateTime GetTimestamp();
    void SetTimestamp(System.DateTime value);
}
