/// <summary>
/// The reset method is named Reset2.
/// </summary>
internal interface IStatefulItem
{
    bool IsDirty();
    object GetState();
    void Reset2();
}
