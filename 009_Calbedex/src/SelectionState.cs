/// <summary>
/// Mutable holder for an upload request and the start, end and step indices of a selection.
/// </summary>
public sealed class SelectionState
{
    private UploadRequest source;

    /// <summary>
    /// The indices are stored as given; no range or order check is made between start and end.
    /// </summary>
    private int startIndex;

    private int endIndex;

    private int step;

    public UploadRequest Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public int GetStartIndex()
    {
        return startIndex;
    }

    public void SetStartIndex(int value)
    {
        startIndex = value;
    }

    public int GetEndIndex()
    {
        return endIndex;
    }

    public void SetEndIndex(int value)
    {
        endIndex = value;
    }

    public int GetStep()
    {
        return step;
    }

    public void SetStep(int value)
    {
        step = value;
    }
}
