/// <summary>
/// Holds one StateKind, and the state can only be set through the constructor.
/// </summary>
internal struct StateHolder
{
    private StateKind _state;

    public StateHolder(StateKind state)
    {
        SetState(state);
    }

    /// <summary>
    /// Only NotStarted and Done count as valid, so any state in between is reported invalid.
    /// </summary>
    public bool IsValidState()
    {
        return GetState() == StateKind.NotStarted || GetState() == StateKind.Done;
    }

    public StateKind GetState()
    {
        return _state;
    }

    private void SetState(StateKind state)
    {
        _state = state;
    }
}
