#pragma warning disable
#nullable disable

internal interface IRecordSource {
    string GetName();
    EntityId? GetLinkedId();
    void Reset();
    void SetScale(double percent);
    bool HasValues();
}
