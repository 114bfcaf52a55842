/// <summary>
/// FileOperationResult carrying one settable flag, UseNewFlow, and no other logic.
/// </summary>
internal sealed class FlowSettings : FileOperationResult
{
    private bool _useNewFlow;
    public bool UseNewFlow
    {
        get { return _useNewFlow; }
        set { this._useNewFlow = value; }
    }
}
