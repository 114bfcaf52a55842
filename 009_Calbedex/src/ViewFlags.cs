/// <summary>
/// Holds a target record and three independent flags with plain accessors. Nothing ties the flags
/// together, so visible and hidden can both be true. The flags start false and the target starts
/// null.
/// </summary>
public sealed class ViewFlags
{
    private TraceRecord target;
    private bool visible;
    private bool locked;
    private bool hidden;

    public TraceRecord Target
    {
        get => target;
        set => target = value;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public bool IsHidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        hidden = value;
    }
}
