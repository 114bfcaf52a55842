/// <summary>
/// The reset method is named Reset.
/// </summary>
internal interface IStatefulItem
{
    bool IsDirty();
    object GetState();
    void Reset();
}
