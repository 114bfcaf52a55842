/// <summary>
/// Holds untyped state with a readiness check and a reset; callers must cast the object that
/// GetState returns.
/// </summary>
internal interface IStateHolder
{
    bool IsReady();
    object GetState();
    void ResetState();
}
