/// <summary>
/// Session settings copied from Options2 when constructed: level and title, which stay writable,
/// and a path that is fixed afterwards. It also holds a Provider created from the given Context and
/// exposed through GetHandler. Frame stays null until SetFrame is called, the only public way to
/// change it.
/// </summary>
internal class SessionInfo
{
    private int _level;
    private string _title;
    private readonly string _path;
    private Provider _handler;
    private Frame _frame;

    public SessionInfo(Options2 options, Context context)
    {
        SetHandler(new Provider(context));
        Level = options.GetLevel();
        Title = options.Title;
        _path = options.GetPath();
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public string Title
    {
        get { return _title; }
        set { _title = value; }
    }

    public string Path
    {
        get { return _path; }
    }

    public Provider GetHandler()
    {
        return _handler;
    }

    private void SetHandler(Provider handler)
    {
        _handler = handler;
    }

    public Frame Frame
    {
        get { return _frame; }
        private set { _frame = value; }
    }

    public void SetFrame(Frame frame)
    {
        Frame = frame;
    }
}
