/// <summary>
/// Wraps a StatusKind fixed at construction. IsActive returns true for Active or Pending and false
/// for any other value.
/// </summary>
internal struct StatusHolder
{
    private StatusKind state;

    public StatusHolder(StatusKind e)
    {
        SetState(e);
    }

    public bool IsActive()
    {
        if (GetState() == StatusKind.Active)
        {
            return true;
        }

        bool result = GetState() == StatusKind.Pending;
        return result;
    }

    public StatusKind GetState()
    {
        return state;
    }

    private void SetState(StatusKind value)
    {
        state = value;
    }
}
