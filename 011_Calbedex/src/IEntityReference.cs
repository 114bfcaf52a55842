/// <summary>
/// Read-write reference to a record: a numeric id, a name and a key, each with its own getter and
/// setter.
/// </summary>
public interface IEntityReference
{
    long GetRecordId();

    void SetRecordId(long p0);

    string GetReferenceName();

    void SetReferenceName(string p0);

    string GetReferenceKey();

    void SetReferenceKey(string p0);
}
