/// <summary>
/// Discipline settings for the upload
/// </summary>
sealed class DisciplineSettings
{
    #region State

    /// <summary>
    /// Starts true, so a new instance uses the default discipline until
    /// SetUseDefaultDiscipline(false) is called.
    /// </summary>
    private bool m_UseDefaultDiscipline = true;
    /// <summary>
    /// Starts true for the same reason, independently of m_UseDefaultDiscipline.
    /// </summary>
    private bool m_UseDefaultSubDiscipline = true;
    /// <summary>
    /// This flag and the others down to m_AutoSubmit have no initializer, so they start false and
    /// each option is off until its setter turns it on.
    /// </summary>
    private bool m_OverwriteDiscipline;
    private bool m_OverwriteSubDiscipline;
    private bool m_IncludeDrawings;
    private bool m_IncludeModels;
    private bool m_ReplaceExisting;
    private bool m_KeepHistory;
    private bool m_NotifyOnComplete;
    private bool m_ValidateBeforeSave;
    private bool m_AutoSubmit;
    /// <summary>
    /// The string fields start null, not empty, and their getters return null until the matching
    /// setter has run; the setters store null or empty strings without checks.
    /// </summary>
    private string m_DisciplineValue;
    private string m_SubDisciplineValue;
    private string m_ProjectName;
    private string m_ProjectCode;
    /// <summary>
    /// Starts true, unlike the other flags without an initializer, so showing progress is on by
    /// default.
    /// </summary>
    private bool m_ShowProgress = true;
    #endregion

    #region Get/Set State

    /// <summary>
    /// Every getter and setter here only reads or writes its own field; no setter checks its value
    /// or changes another field, so turning off m_UseDefaultDiscipline leaves m_DisciplineValue as
    /// it was, and keeping the flags consistent is left to the caller.
    /// </summary>
    public bool GetUseDefaultDiscipline()
    {
        return m_UseDefaultDiscipline;
    }

    public void SetUseDefaultDiscipline(bool value)
    {
        m_UseDefaultDiscipline = value;
    }

    public bool GetUseDefaultSubDiscipline()
    {
        return m_UseDefaultSubDiscipline;
    }

    public void SetUseDefaultSubDiscipline(bool value)
    {
        m_UseDefaultSubDiscipline = value;
    }

    public bool GetOverwriteDiscipline()
    {
        return m_OverwriteDiscipline;
    }

    public void SetOverwriteDiscipline(bool value)
    {
        m_OverwriteDiscipline = value;
    }

    public bool GetOverwriteSubDiscipline()
    {
        return m_OverwriteSubDiscipline;
    }

    public void SetOverwriteSubDiscipline(bool value)
    {
        m_OverwriteSubDiscipline = value;
    }

    public bool GetIncludeDrawings()
    {
        return m_IncludeDrawings;
    }

    public void SetIncludeDrawings(bool value)
    {
        m_IncludeDrawings = value;
    }

    public bool GetIncludeModels()
    {
        return m_IncludeModels;
    }

    public void SetIncludeModels(bool value)
    {
        m_IncludeModels = value;
    }

    public bool GetReplaceExisting()
    {
        return m_ReplaceExisting;
    }

    public void SetReplaceExisting(bool value)
    {
        m_ReplaceExisting = value;
    }

    public bool GetKeepHistory()
    {
        return m_KeepHistory;
    }

    public void SetKeepHistory(bool value)
    {
        m_KeepHistory = value;
    }

    public bool GetNotifyOnComplete()
    {
        return m_NotifyOnComplete;
    }

    public void SetNotifyOnComplete(bool value)
    {
        m_NotifyOnComplete = value;
    }

    public bool GetValidateBeforeSave()
    {
        return m_ValidateBeforeSave;
    }

    public void SetValidateBeforeSave(bool value)
    {
        m_ValidateBeforeSave = value;
    }

    public bool GetAutoSubmit()
    {
        return m_AutoSubmit;
    }

    public void SetAutoSubmit(bool value)
    {
        m_AutoSubmit = value;
    }

    /// <summary>
    /// Returns null if SetDisciplineValue has never been called, so callers must handle null as
    /// well as empty.
    /// </summary>
    public string GetDisciplineValue()
    {
        return m_DisciplineValue;
    }

    public void SetDisciplineValue(string value)
    {
        m_DisciplineValue = value;
    }

    public string GetSubDisciplineValue()
    {
        return m_SubDisciplineValue;
    }

    public void SetSubDisciplineValue(string value)
    {
        m_SubDisciplineValue = value;
    }

    public string GetProjectName()
    {
        return m_ProjectName;
    }

    public void SetProjectName(string value)
    {
        m_ProjectName = value;
    }

    public string GetProjectCode()
    {
        return m_ProjectCode;
    }

    public void SetProjectCode(string value)
    {
        m_ProjectCode = value;
    }

    public bool GetShowProgress()
    {
        return m_ShowProgress;
    }

    public void SetShowProgress(bool value)
    {
        m_ShowProgress = value;
    }
    #endregion
}
