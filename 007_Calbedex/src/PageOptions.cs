/// <summary>
/// Holds page, font and output settings as plain mutable state with no validation: strings start
/// null, visibility false, the nullable scale, dpi and page points unset, and the printer at its
/// enum's default value.
/// </summary>
internal sealed class PageOptions
{
    private string _title;
    private string _subtitle;
    private string _footer;
    private string _header;
    /// <summary>
    /// Defaults to false, so GetVisible reports false until SetVisible(true) is called.
    /// </summary>
    private bool _visible;
    private double? _scale;
    /// <summary>
    /// The three page points are kept as Vector32 values and may each be null on their own.
    /// </summary>
    private Vector32? _minMargin;
    private Vector32? _maxMargin;
    private Vector32? _pageSize;
    private string _fontName;
    private string _outputPath;
    private DrawingType _printer;
    private double? _dpi;

    /// <summary>
    /// Title, visibility, scale, output path, printer and dpi use Get/Set method pairs while the
    /// other settings use properties; both forms only read or write the backing field.
    /// </summary>
    public string GetTitle()
    {
        return _title;
    }

    public void SetTitle(string title)
    {
        _title = title;
    }

    public string Subtitle
    {
        get { return _subtitle; }
        set { _subtitle = value; }
    }

    public string Footer
    {
        get { return _footer; }
        set { _footer = value; }
    }

    public string Header
    {
        get { return _header; }
        set { _header = value; }
    }

    public bool GetVisible()
    {
        return _visible;
    }

    public void SetVisible(bool visible)
    {
        _visible = visible;
    }

    /// <summary>
    /// Null means no scale has been set, and SetScale(null) clears it again; GetDpi and SetDpi
    /// behave the same way.
    /// </summary>
    public double? GetScale()
    {
        return _scale;
    }

    public void SetScale(double? scale)
    {
        _scale = scale;
    }

    public Vector32? MinMargin
    {
        get { return _minMargin; }
        set { _minMargin = value; }
    }

    public Vector32? MaxMargin
    {
        get { return _maxMargin; }
        set { _maxMargin = value; }
    }

    public Vector32? PageSize
    {
        get { return _pageSize; }
        set { _pageSize = value; }
    }

    public string FontName
    {
        get { return _fontName; }
        set { _fontName = value; }
    }

    public string GetOutputPath()
    {
        return _outputPath;
    }

    public void SetOutputPath(string outputPath)
    {
        _outputPath = outputPath;
    }

    public DrawingType GetPrinter()
    {
        return _printer;
    }

    public void SetPrinter(DrawingType printer)
    {
        _printer = printer;
    }

    public double? GetDpi()
    {
        return _dpi;
    }

    public void SetDpi(double? dpi)
    {
        _dpi = dpi;
    }
}
