#pragma warning disable
#nullable disable

internal interface ICloneToken {
    string GetKey();
    /// <summary>
    /// Returns a token for the combined state. IsEmpty reports when a token has nothing to merge or
    /// apply.
    /// </summary>
    ICloneToken Merge(ICloneToken token);
    bool IsEmpty();
}
