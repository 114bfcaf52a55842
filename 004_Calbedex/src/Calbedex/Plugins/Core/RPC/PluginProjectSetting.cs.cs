namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A setting that tells which project the plugin is bound to.
    /// </summary>
    public class PluginProjectSetting
    {
         /// <summary>
         /// Every field starts at its default and nothing here validates or initialises it.
         /// Reference fields stay null until assigned, nullable IDs stay null, bools are false, and
         /// enums hold their zero value.
         /// </summary>
         private string _projectName;
         /// <summary>
         /// A nullable ID lets "no project" stay apart from a real ID of 0. Callers should check
         /// HasValue rather than compare with 0.
         /// </summary>
         private long? _projectID;
         private int? _siteRightID;
         private int? _siteID;
         /// <summary>
         /// Both lists start null, not empty. Readers must treat a null list as "no rights" or "no
         /// application types" before they enumerate it.
         /// </summary>
         private List<CADModulesEnum> _cadRights;
         private List<ApplicationTypeEnum> _applicationType;
         private bool _isFavorited;
         private string _photoURL;
         private bool _isBlocked;
         private bool _mFARequired;
         private FieldLevelEnum _fieldLevel;
         private BoxLevelEnum _boxLevel;
         private bool _hasFolderAccess;

         /// <summary>
         /// Gets or sets the name of the project.
         /// </summary>
         /// <value>
         /// The name of the project.
         /// </value>
         public string ProjectName
         {
             get => _projectName;
             set => _projectName = value;
         }

         /// <summary>
         /// Gets or sets the ID of the project.
         /// </summary>
         /// <value>
         /// The ID of the project.
         /// </value>
         public long? ProjectID
         {
             get => _projectID;
             set => _projectID = value;
         }

         /// <summary>
         /// Gets or sets the SiteRight ID.
         /// </summary>
         /// <value>
         /// The SiteRight ID.
         /// </value>
         public int? SiteRightID
         {
             get => _siteRightID;
             set => _siteRightID = value;
         }

         /// <summary>
         /// Gets or sets the Site ID.
         /// </summary>
         /// <value>
         /// The Site ID.
         /// </value>
         public int? SiteID
         {
             get => _siteID;
             set => _siteID = value;
         }

         /// <summary>
         /// Gets or sets the CAD rights.
         /// </summary>
         /// <value>
         /// The CAD rights.
         /// </value>
         public List<CADModulesEnum> CADRights
         {
             // The getter returns the stored list itself, so a caller that adds or removes entries
             // changes this setting in place.
             get => _cadRights;
             set => _cadRights = value;
         }

         /// <summary>
         /// Gets or sets the type of the application.
         /// </summary>
         /// <value>
         /// The type of the application.
         /// </value>
         public List<ApplicationTypeEnum> ApplicationType
         {
             get => _applicationType;
             set => _applicationType = value;
         }

         public bool IsFavorited
         {
             get => _isFavorited;
             set => _isFavorited = value;
         }

         public string PhotoURL
         {
             get => _photoURL;
             set => _photoURL = value;
         }

         public bool IsBlocked
         {
             get => _isBlocked;
             set => _isBlocked = value;
         }

         /// <summary>
         /// Gets or sets a value indicating whether MFA is required
         /// </summary>
         [DataMember(IsRequired = false)]
         public bool MFARequired
         {
             get => _mFARequired;
             set => _mFARequired = value;
         }

         /// <summary>
         /// Gets or sets the level of the field module.
         /// </summary>
         /// <value>
         /// The level of the field module.
         /// </value>
         [DataMember(IsRequired = false)]
         public FieldLevelEnum FieldLevel
         {
             get => _fieldLevel;
             set => _fieldLevel = value;
         }

         /// <summary>
         /// Gets or sets the level of the box module.
         /// </summary>
         /// <value>
         /// The level of the box module.
         /// </value>
         [DataMember(IsRequired = false)]
         public BoxLevelEnum BoxLevel
         {
             get => _boxLevel;
             set => _boxLevel = value;
         }

         /// <summary>
         /// Gets or sets a value indicating whether the user has folder access.
         /// </summary>
         [DataMember(IsRequired = false)]
         public bool HasFolderAccess
         {
             get => _hasFolderAccess;
             set => _hasFolderAccess = value;
         }
    }





}
