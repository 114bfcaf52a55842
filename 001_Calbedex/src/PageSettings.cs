/*
 * Holds page settings behind get and set method pairs, with defaults applied by the constructor.
 * The setters for document, deadline, owner and handler raise public dirty flags, and nothing in
 * this class clears them. IsRefreshNeeded and IsLocked are public flags that this class never
 * sets.
 */
#region Namespaces

using System;
using System.Collections.Generic;

#endregion

internal sealed class PageSettings
{
    private Bounds mDocument;
    private DeadlineValue? mDeadline;
    private AnchorMode mOwner;
    private Vector3 mHandler;

    /// <summary>
    /// SetDocument and SetDeadline both raise IsDocumentDirty, so the flag alone can't tell a
    /// deadline change from a document change.
    /// </summary>
    internal bool IsDocumentDirty;
    internal bool IsOwnerDirty;
    internal bool IsHandlerDirty;
    internal bool IsRefreshNeeded;
    private string title;
    private string subtitle;
    private bool enabled;
    /// <summary>
    /// Starts as an empty dictionary. SetTags stores whatever reference it gets, including null,
    /// without a check.
    /// </summary>
    private Dictionary<string, string> tags = new Dictionary<string, string>();
    private ImageFitMode layout;
    private Func<string, bool, bool> filter;
    private bool visible;
    private double scale;
    /// <summary>
    /// Defaults to 1 through this initializer, and the constructor leaves it unchanged.
    /// </summary>
    private int retryCount = 1;
    private double opacity;
    private DataSource source;
    private double delay;
    public bool IsLocked;

    /// <summary>
    /// Defaults set here are opacity 0, a default source, a pass-through filter, Letterbox layout,
    /// a delay of 50 and not visible. Scale, title, subtitle and enabled keep their type defaults,
    /// so scale starts at 0.
    /// </summary>
    public PageSettings()
    {
        SetOpacity(0.0);
        SetSource(default(DataSource));
        // The default filter ignores the name and returns its bool argument, so ("x", true) gives
        // true and ("x", false) gives false.
        SetFilter((string name, bool value) =>
        {
            bool result = value;
            return result;
        });
        SetLayout(ImageFitMode.Letterbox);
        SetDelay(50.0);
        SetVisible(false);
    }

    public string GetTitle()
    {
        string result = title;
        return result;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetSubtitle()
    {
        string result = subtitle;
        return result;
    }

    public void SetSubtitle(string value)
    {
        subtitle = value;
    }

    public bool GetEnabled()
    {
        bool result = enabled;
        return result;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public Dictionary<string, string> GetTags()
    {
        // Returns the stored dictionary itself, so edits made by callers change these settings
        // directly.
        Dictionary<string, string> result = tags;
        return result;
    }

    public void SetTags(Dictionary<string, string> value)
    {
        tags = value;
    }

    public Bounds GetDocument()
    {
        Bounds result = mDocument;
        return result;
    }

    public void SetDocument(Bounds value)
    {
        mDocument = value;
        // The flag is raised on every call, even when the new value equals the old one, because no
        // comparison is made.
        IsDocumentDirty = true;
    }

    public DeadlineValue? GetDeadline()
    {
        DeadlineValue? result = mDeadline;
        return result;
    }

    public void SetDeadline(DeadlineValue? value)
    {
        mDeadline = value;
        // A deadline change raises the document flag, because there is no separate deadline flag.
        IsDocumentDirty = true;
    }

    public AnchorMode GetOwner()
    {
        AnchorMode result = mOwner;
        return result;
    }

    public void SetOwner(AnchorMode value)
    {
        mOwner = value;
        // Raised on every call, with no comparison against the previous value.
        IsOwnerDirty = true;
    }

    public ImageFitMode GetLayout()
    {
        ImageFitMode result = layout;
        return result;
    }

    public void SetLayout(ImageFitMode value)
    {
        layout = value;
    }

    public Func<string, bool, bool> GetFilter()
    {
        Func<string, bool, bool> result = filter;
        return result;
    }

    public void SetFilter(Func<string, bool, bool> value)
    {
        // Any delegate is accepted, null included, so callers of GetFilter cannot assume the
        // pass-through default is still in place.
        filter = value;
    }

    public bool GetVisible()
    {
        bool result = visible;
        return result;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public double GetScale()
    {
        double result = scale;
        return result;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public int GetRetryCount()
    {
        int result = retryCount;
        return result;
    }

    public void SetRetryCount(int value)
    {
        retryCount = value;
    }

    public double GetOpacity()
    {
        double result = opacity;
        return result;
    }

    public void SetOpacity(double value)
    {
        opacity = value;
    }

    public DataSource GetSource()
    {
        DataSource result = source;
        return result;
    }

    public void SetSource(DataSource value)
    {
        source = value;
    }

    public double GetDelay()
    {
        double result = delay;
        return result;
    }

    public void SetDelay(double value)
    {
        delay = value;
    }

    public Vector3 GetHandler()
    {
        Vector3 result = mHandler;
        return result;
    }

    public void SetHandler(Vector3 value)
    {
        mHandler = value;
        // Raised on every call, whether or not the vector changed.
        IsHandlerDirty = true;
    }
}
