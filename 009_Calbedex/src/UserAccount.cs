using System;
using System.Collections.Generic;
using ModuleRecord = Calbedex.Plugins.Core.RPC.CADModulesEnum;

/// <summary>
/// Account details for the signed-in user; every property is a plain field wrapper with no checks,
/// so ids default to zero and lists to null.
/// </summary>
internal sealed class UserAccount
{
    /// <summary>
    /// user id
    /// </summary>
    private long _id;

    /// <summary>
    /// The users name
    /// </summary>
    private string _name;

    /// <summary>
    /// The url of the user's profile photo
    /// </summary>
    private string _photoURL;

    /// <summary>
    /// If this user has been stared
    /// </summary>
    private bool _isStared;

    /// <summary>
    /// If this user has been blocked
    /// </summary>
    private bool _isBlocked;

    /// <summary>
    /// Holds information on if the user needs to do multi factor authentication
    /// </summary>
    private bool _isMFARequired;
    
    /// <summary>
    /// boxsite within the current serverinstance that contains the logged in user
    /// </summary>
    private long _siteRightID;

    /// <summary>
    /// The last time the user used the plugin
    /// </summary>
    private DateTime? _lastUsedByUser;

    /// <summary>
    /// Modules that the user has access to in the company
    /// </summary>
    private List<ModuleRecord> _modules;

    /// <summary>
    /// Indicates whether a box folder is required
    /// </summary>
    private bool _boxFolderRequired;

    /// <summary>
    /// The id of the site for the context of the logged in user
    /// </summary>
    private long _siteID;


    /// <summary>
    /// Used for when the user has more than one box model in the site, the user must
    /// select a valid box folder in the revit plugin before uploads/downloads can continue
    /// </summary>
    private bool _hasBoxFolders;

    /// <summary>
    /// Indicates whether the user can set a box folder.
    /// </summary>
    /// <remarks>Used for when the user has opted for specific box folders, but hasn't yet selected one in the plugin.</remarks>
    private bool _canSetBoxFolders;

    public long Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string PhotoURL
    {
        get { return _photoURL; }
        set { _photoURL = value; }
    }

    public bool IsStared
    {
        get { return _isStared; }
        set { _isStared = value; }
    }

    public bool IsBlocked
    {
        get { return _isBlocked; }
        set { _isBlocked = value; }
    }

    public bool IsMFARequired
    {
        get { return _isMFARequired; }
        set { _isMFARequired = value; }
    }

    public long SiteRightID
    {
        get { return _siteRightID; }
        set { _siteRightID = value; }
    }

    /// <summary>
    /// Null means no recorded use rather than a default date.
    /// </summary>
    public DateTime? LastUsedByUser
    {
        get { return _lastUsedByUser; }
        set { _lastUsedByUser = value; }
    }

    /// <summary>
    /// Null until assigned; callers must check before enumerating.
    /// </summary>
    public List<ModuleRecord> Modules
    {
        get { return _modules; }
        set { _modules = value; }
    }

    public bool BoxFolderRequired
    {
        get { return _boxFolderRequired; }
        set { _boxFolderRequired = value; }
    }

    /// <summary>
    /// Distinct from SiteRightID; both are stored separately and neither is derived from the other.
    /// </summary>
    public long SiteID
    {
        get { return _siteID; }
        set { _siteID = value; }
    }

    /// <summary>
    /// Kept only for compatibility; new code reads CanSetBoxFolders, and the two flags are not kept
    /// in sync here.
    /// </summary>
    [Obsolete("Use CanSetBoxFolders instead")]
    public bool HasBoxFolders
    {
        get { return _hasBoxFolders; }
        set { _hasBoxFolders = value; }
    }

    /// <summary>
    /// Independent of BoxFolderRequired; setting one never changes the other.
    /// </summary>
    public bool CanSetBoxFolders
    {
        get { return _canSetBoxFolders; }
        set { _canSetBoxFolders = value; }
    }
}
