/// <summary>
/// Option set kept in private fields with paired getters and setters. Nothing is validated, so
/// counts and limits can be zero or negative.
/// </summary>
public sealed class DisplayOptions
{
    private int _stateCode;
    private int _retryLimit;
    private int _batchSize;
    private int _maxItems;
    private bool _isEnabled;
    private bool _isVisible;
    private bool _isLocked;
    private bool _isDirty;
    private bool _isPinned;

    /// <summary>
    /// No range is checked here; callers decide what a state code means.
    /// </summary>
    public int GetStateCode()
    {
        return _stateCode;
    }

    public void SetStateCode(int value)
    {
        _stateCode = value;
    }

    public int GetRetryLimit()
    {
        return _retryLimit;
    }

    public void SetRetryLimit(int value)
    {
        _retryLimit = value;
    }

    public int GetBatchSize()
    {
        return _batchSize;
    }

    public void SetBatchSize(int value)
    {
        _batchSize = value;
    }

    public int GetMaxItems()
    {
        return _maxItems;
    }

    public void SetMaxItems(int value)
    {
        _maxItems = value;
    }

    public bool GetIsEnabled()
    {
        return _isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        _isEnabled = value;
    }

    public bool GetIsVisible()
    {
        return _isVisible;
    }

    public void SetIsVisible(bool value)
    {
        _isVisible = value;
    }

    public bool GetIsLocked()
    {
        return _isLocked;
    }

    public void SetIsLocked(bool value)
    {
        _isLocked = value;
    }

    public bool GetIsDirty()
    {
        return _isDirty;
    }

    public void SetIsDirty(bool value)
    {
        _isDirty = value;
    }

    public bool GetIsPinned()
    {
        return _isPinned;
    }

    public void SetIsPinned(bool value)
    {
        _isPinned = value;
    }
}
