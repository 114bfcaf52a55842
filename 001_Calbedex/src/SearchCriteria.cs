/// <summary>
/// Criteria used when searching for uploads
/// </summary>
public sealed class SearchCriteria
{
    /// <summary>
    /// Holds search filters as plain storage: no accessor validates, normalises or cross-checks
    /// values, so an unset criterion stays null and, for example, a minimum area above the maximum
    /// is kept as given.
    /// </summary>
    private LocalUploadInfo project;
    private ViewType2 site;
    private string reference;
    private string title;
    private string code;
    private string notes;
    private string discipline;
    private string subDiscipline;
    /// <summary>
    /// Stored independently of the criteria fields; setting a filter value does not change this
    /// flag, so callers must set it themselves.
    /// </summary>
    private bool isFiltered;
    /// <summary>
    /// The from, to and modified dates are held as nullable Vector3 values, so each one can be left
    /// unset on its own.
    /// </summary>
    private Vector3? fromDate;
    private Vector3? toDate;
    private Vector3? modifiedDate;
    /// <summary>
    /// Area bounds are nullable, so either end of the range can be left open.
    /// </summary>
    private double? minArea;
    private double? maxArea;

    /// <summary>
    /// Project, Discipline and SubDiscipline are exposed as properties, while the rest use Get and
    /// Set methods; both forms only read or write the backing field.
    /// </summary>
    public LocalUploadInfo Project
    {
        get { return project; }
        set { project = value; }
    }

    public ViewType2 GetSite()
    {
        return site;
    }

    public void SetSite(ViewType2 value)
    {
        site = value;
    }

    public string GetReference()
    {
        return reference;
    }

    public void SetReference(string value)
    {
        reference = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public string GetNotes()
    {
        return notes;
    }

    public void SetNotes(string value)
    {
        notes = value;
    }

    public string Discipline
    {
        get { return discipline; }
        set { discipline = value; }
    }

    public string SubDiscipline
    {
        get { return subDiscipline; }
        set { subDiscipline = value; }
    }

    public bool GetIsFiltered()
    {
        return isFiltered;
    }

    public void SetIsFiltered(bool value)
    {
        isFiltered = value;
    }

    public Vector3? GetFromDate()
    {
        return fromDate;
    }

    public void SetFromDate(Vector3? value)
    {
        fromDate = value;
    }

    public Vector3? GetToDate()
    {
        return toDate;
    }

    public void SetToDate(Vector3? value)
    {
        toDate = value;
    }

    public Vector3? GetModifiedDate()
    {
        return modifiedDate;
    }

    public void SetModifiedDate(Vector3? value)
    {
        modifiedDate = value;
    }

    public double? GetMinArea()
    {
        return minArea;
    }

    public void SetMinArea(double? value)
    {
        minArea = value;
    }

    public double? GetMaxArea()
    {
        return maxArea;
    }

    public void SetMaxArea(double? value)
    {
        maxArea = value;
    }
}
