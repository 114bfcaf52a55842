/// <summary>
/// Contract for items that expose an identifier, combine with another item and report emptiness.
/// </summary>
internal interface IMergeable
{
    string GetIdentifier();
    IMergeable Combine(IMergeable other);
    bool IsEmpty();
}
