#pragma warning disable
#nullable disable

internal interface IRecordSource {
    string GetName();
    EntityId? GetLinkedId();
    void Reset();
    void SetScale(double p0);
    bool HasValues();
}
