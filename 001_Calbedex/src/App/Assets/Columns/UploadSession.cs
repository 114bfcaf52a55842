/*
 * Holds the state of one model upload: a Revit document tied to the thread that registered it, the
 * credentials and project identifiers used to build service requests, export options, and lists of
 * changed names and items. Initialize must run first; it records the calling thread and the
 * document, and GetDocument refuses every other thread afterwards. SerializeManifest and
 * ParseManifest turn the link, added and removed name, owner, version, property and generation
 * data into an XML string and back, so a manifest written by one session can refill another. The
 * nested classes carry link, level and per-element export data.
 */
namespace App.Assets.Columns {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using Autodesk.Revit.DB;
    using Calbedex.Plugins.Core.Client.Bim.Models;
    using Calbedex.Plugins.Core.RPC;
    using Calbedex.Plugins.Core.Upload.Models;
    
    public sealed class UploadSession {
        
        /// <summary>
        /// Resolved once when the instance is built, so every session starts from the same value
        /// unless a caller assigns a new one.
        /// </summary>
        public string endpoint = StringResolver.Resolve(539589866);
        
        /// <summary>
        /// Set only by Initialize and handed out only through GetDocument, which checks the calling
        /// thread.
        /// </summary>
        private Document document;
        
        /// <summary>
        /// Thread that called Initialize; it stays null until then, and because
        /// Thread.CurrentThread is never null, GetDocument throws on every thread before Initialize
        /// has run.
        /// </summary>
        private Thread ownerThread;
        
        /// <summary>
        /// Must be set before CreateUploadRequest, which reads tfo.Code from it.
        /// </summary>
        public ApiSession credentials;
        
        public Vector3 uploader;
        
        public string fileName;
        
        public string filePath;
        
        public bool isCentralModel;
        
        public bool isLocalModel;
        
        public string projectId;
        
        public int uploadedCount;
        
        public int totalCount;
        
        public BoxCADSettings boxCadSettings;
        
        public int retryCount;
        
        public int maxRetries;
        
        public int chunkIndex;
        
        public int chunkSize;
        
        public ModelGeneration modelGeneration;
        
        public bool isUploadComplete;
        
        public int revisionNumber;
        
        public string sessionToken;
        
        public bool isCancelled;
        
        public string errorMessage;
        
        public List<UploadSession> pendingSessions = new List<UploadSession>();
        
        public bool autoCreateFolders = true;
        
        public bool includeLinks = true;
        
        public bool includeSheets = true;
        
        public bool includeViews = true;
        
        public List<string> warnings;
        
        public string reviewer;
        
        public string description;
        
        public string modelName;
        
        public string projectCode;
        
        public bool isPublished;
        
        public bool isSelectedForUpload;
        
        public EntityId? startDate;
        
        public EntityId? endDate;
        
        public string comment;
        
        /// <summary>
        /// Both links start as empty instances so SerializeManifest can read their fields at once;
        /// ParseManifest swaps in new objects, so a reference taken before a parse no longer
        /// follows the session.
        /// </summary>
        public UploadSession.FileLinkInfo primaryLink = new UploadSession.FileLinkInfo();
        
        public UploadSession.FileLinkInfo secondaryLink = new UploadSession.FileLinkInfo();
        
        public bool includeFamilies = true;
        
        public bool includeRooms = true;
        
        public bool includeGroups = true;
        
        public bool includeAnnotations = true;
        
        public List<Tuple<string, string>> customProperties = new List<Tuple<string, string>>();
        
        public List<Tuple<string, string>> additionalProperties = new List<Tuple<string, string>>();
        
        public List<UploadSession.ExportItem> itemChanges = new List<UploadSession.ExportItem>();
        
        public List<UploadSession.ExportItem> pendingChanges = new List<UploadSession.ExportItem>();
        
        public List<BoxCADFile> boxCadFiles = new List<BoxCADFile>();
        
        public Dictionary<string, string> renamedFiles = new Dictionary<string, string>();
        
        /// <summary>
        /// Written to the manifest as one element per name; ParseManifest clears it and refills it
        /// from the added elements, and removedNames works the same way.
        /// </summary>
        public List<string> addedNames = new List<string>();
        
        public List<string> removedNames = new List<string>();
        
        public bool isIncluded;
        
        /// <summary>
        /// Source for GetLevelNames.
        /// </summary>
        public List<UploadSession.LevelInfo2> levels = new List<UploadSession.LevelInfo2>();
        
        /// <summary>
        /// Written as a root attribute of the manifest; ParseManifest resets it to 0 and leaves 0
        /// when the attribute is missing or not an integer.
        /// </summary>
        public int documentVersion;
        
        /// <summary>
        /// Defaults to empty rather than null; ParseManifest overwrites this and modelKind only
        /// when the owner element is present.
        /// </summary>
        public string modelOwner = string.Empty;
        
        public string modelKind = string.Empty;
        
        /// <summary>
        /// Filled by ParseManifest, while SerializeManifest writes exportProperties, so a round
        /// trip moves values from the export side to the imported side.
        /// </summary>
        public Dictionary<string, string> importedProperties = new Dictionary<string, string>();
        
        public Dictionary<string, string> exportProperties = new Dictionary<string, string>();
        
        public bool isDirty;
        
        public long? lastModifiedId;
        
        public string lastModifiedBy;
        
        public bool isExportEnabled = true;
        
        public bool isReadOnly;

        /// <summary>
        /// Must be called on the thread that will later call GetDocument, since that thread becomes
        /// the only one allowed to get the document.
        /// </summary>
        public void Initialize(Document doc) {
            ownerThread = Thread.CurrentThread;
            document = doc;
            // The same helper is called with its two boolean flags swapped; the results are stored
            // independently, so both, one or neither flag may be true.
            isCentralModel = RevitElementHelpers.AnyViewTypeMatches(document, false, true);
            isLocalModel = RevitElementHelpers.AnyViewTypeMatches(document, true, false);
        }
        
        public Document GetDocument() {
            // Compares thread objects by reference; any thread other than the one recorded by
            // Initialize gets an InvalidOperationException instead of the document.
            if ((Thread.CurrentThread != ownerThread)) {
                throw new InvalidOperationException(StringResolver.Resolve(539589853));
            }
            return document;
        }
        
        public DocumentService CreateUploadRequest() {
            // Dereferences credentials and its tfo member, so both must be set first; the third
            // constructor argument is passed as null.
            return new DocumentService(projectId, credentials.tfo.Code, null);
        }
        
        public ErrorResponseHandler BuildModelUrl() {
            // modelName must be non-null here; every occurrence of the first resolved string is
            // replaced by the second before the handler is built with the project id and code.
            string name = modelName.Replace(StringResolver.Resolve(539589667), StringResolver.Resolve(539589643));
            return new ErrorResponseHandler(ErrorResponseHandler.CreateRequestInfo(projectId, projectCode), name);
        }
        
        public Dictionary<long, string> GetLevelNames() {
            Dictionary<long, string> result = new Dictionary<long, string>();
            // The indexer overwrites on duplicate ids, so the last level with a given id wins; an
            // empty levels list gives an empty dictionary.
            foreach (UploadSession.LevelInfo2 level in levels) {
                result[level.levelId] = level.levelName;
            }
            return result;
        }
        
        /// <summary>
        /// Builds one root element holding two link elements, one element per added and removed
        /// name, an owner element, one element per export property and a generation element, with
        /// the version and the optional reference stored as root attributes.
        /// </summary>
        public string SerializeManifest(string reference) {
            System.Xml.Linq.XElement root = new System.Xml.Linq.XElement(StringResolver.Resolve(539567466));
            UploadSession.FileLinkInfo[] links = new UploadSession.FileLinkInfo[] {
                        primaryLink,
                        secondaryLink};
            string[] names = new string[] {
                    StringResolver.Resolve(539589726),
                    StringResolver.Resolve(539567181)};
            int index;
            System.Xml.Linq.XElement linkElement;
            UploadSession.FileLinkInfo[] linkItems = links;
            System.Xml.Linq.XElement ownerElement;
            System.Xml.Linq.XElement propertyElement;
            System.Xml.Linq.XElement addedElement;
            System.Xml.Linq.XElement removedElement;
            System.Xml.Linq.XElement generationElement;
            string[] elementNames = names;
            // Pairs links[i] with names[i]; SetAttributeValue adds no attribute for a null value,
            // so a null link field is absent from the output and ParseManifest reads it back as
            // null.
            for (index = 0; (index < 2); index = (index + 1)) {
                linkElement = new System.Xml.Linq.XElement(elementNames[index]);
                linkElement.SetAttributeValue(StringResolver.Resolve(539567206), linkItems[index].linkName);
                linkElement.SetAttributeValue(StringResolver.Resolve(539622594), linkItems[index].linkId);
                linkElement.SetAttributeValue(StringResolver.Resolve(539622449), linkItems[index].linkPath);
                root.Add(linkElement);
            }
            foreach (string addedName in addedNames) {
                addedElement = new System.Xml.Linq.XElement(StringResolver.Resolve(539589714));
                // Added, removed and property elements share this attribute name for their key;
                // only the element name tells them apart on parsing.
                addedElement.SetAttributeValue(StringResolver.Resolve(539591293), addedName);
                root.Add(addedElement);
            }
            foreach (string removedName in removedNames) {
                removedElement = new System.Xml.Linq.XElement(StringResolver.Resolve(539589698));
                removedElement.SetAttributeValue(StringResolver.Resolve(539591293), removedName);
                root.Add(removedElement);
            }
            ownerElement = new System.Xml.Linq.XElement(StringResolver.Resolve(539587505));
            ownerElement.SetAttributeValue(StringResolver.Resolve(539587493), modelOwner);
            ownerElement.SetAttributeValue(StringResolver.Resolve(539622857), modelKind);
            root.Add(ownerElement);
            // Written as decimal text so ParseManifest can read it back with int.TryParse.
            root.SetAttributeValue(StringResolver.Resolve(539567358), documentVersion.ToString());
            foreach (KeyValuePair<string, string> property in exportProperties) {
                propertyElement = new System.Xml.Linq.XElement(StringResolver.Resolve(539573120));
                propertyElement.SetAttributeValue(StringResolver.Resolve(539591293), property.Key);
                propertyElement.SetAttributeValue(StringResolver.Resolve(539573229), property.Value);
                root.Add(propertyElement);
            }
            // Added only for a non-null reference; ParseManifest does not read this attribute
            // back.
            if ((reference != null)) {
                root.SetAttributeValue(StringResolver.Resolve(539573156), reference);
            }
            generationElement = new System.Xml.Linq.XElement(StringResolver.Resolve(539573142));
            // The enum is stored as its name, which Enum.Parse in ParseManifest turns back into
            // the value.
            generationElement.SetAttributeValue(StringResolver.Resolve(539567216), modelGeneration);
            root.Add(generationElement);
            return root.ToString();
        }
        
        /// <summary>
        /// Resets the name lists and links first, then finds the manifest start inside text, parses
        /// it as XML and copies each part into the matching field.
        /// </summary>
        public void ParseManifest(string text) {
            removedNames.Clear();
            addedNames.Clear();
            primaryLink = new UploadSession.FileLinkInfo();
            secondaryLink = new UploadSession.FileLinkInfo();
            // A null text leaves the lists empty and the links blank while owner, version,
            // properties and generation keep their earlier values.
            if ((text == null)) {
                return;
            }
            // Text before the marker is dropped, so a manifest can follow other content; if the
            // marker is missing, only the resets above take effect.
            int start = text.IndexOf(StringResolver.Resolve(539566173));
            if ((start >= 0)) {
                // Any exception is logged and not rethrown; fields assigned before the failing
                // step keep their new values and later fields keep their old ones.
                try {
                    text = text.Substring(start);
                    XDocument xml = System.Xml.Linq.XDocument.Parse(text);
                    foreach (System.Xml.Linq.XElement addedElement in xml.Root.Elements(StringResolver.Resolve(539589714))) {
                        addedNames.Add(addedElement.Attribute(StringResolver.Resolve(539591293)).Value);
                    }
                    foreach (System.Xml.Linq.XElement removedElement in xml.Root.Elements(StringResolver.Resolve(539589698))) {
                        removedNames.Add(removedElement.Attribute(StringResolver.Resolve(539591293)).Value);
                    }
                    // FileLinkInfo is a class, so this array holds the same objects as primaryLink
                    // and secondaryLink, and writes through linkItems[index] land in those fields.
                    UploadSession.FileLinkInfo[] links = new UploadSession.FileLinkInfo[] {
                                primaryLink,
                                secondaryLink};
                    string[] elementNames = new string[] {
                            StringResolver.Resolve(539589726),
                            StringResolver.Resolve(539567181)};
                    int index;
                    System.Xml.Linq.XAttribute nameAttribute;
                    System.Xml.Linq.XAttribute idAttribute;
                    System.Xml.Linq.XAttribute pathAttribute;
                    UploadSession.FileLinkInfo[] linkItems = links;
                    // A missing link element leaves all three of that link's fields null.
                    for (index = 0; (index < 2); index = (index + 1)) {
                        System.Xml.Linq.XElement linkElement = xml.Root.Element(elementNames[index]);
                        nameAttribute = linkElement?.Attribute(StringResolver.Resolve(539567206));
                        idAttribute = linkElement?.Attribute(StringResolver.Resolve(539622594));
                        System.Xml.Linq.XAttribute path;
                        if ((linkElement == null)) {
                            path = null;
                        }
                        else {
                            path = linkElement.Attribute(StringResolver.Resolve(539622449));
                        }
                        pathAttribute = path;
                        linkItems[index].linkName = ((nameAttribute == null) 
                                    ? null : nameAttribute.Value);
                        linkItems[index].linkId = ((idAttribute == null) 
                                    ? null : idAttribute.Value);
                        linkItems[index].linkPath = ((pathAttribute == null) 
                                    ? null : pathAttribute.Value);
                    }
                    System.Xml.Linq.XElement ownerElement = xml.Root.Element(StringResolver.Resolve(539587505));
                    if ((ownerElement != null)) {
                        System.Xml.Linq.XAttribute ownerAttribute = ownerElement.Attribute(StringResolver.Resolve(539587493));
                        System.Xml.Linq.XAttribute kindAttribute = ownerElement.Attribute(StringResolver.Resolve(539622857));
                        modelOwner = ((ownerAttribute == null) 
                                    ? string.Empty : ownerAttribute.Value);
                        modelKind = ((kindAttribute == null) 
                                    ? string.Empty : kindAttribute.Value);
                    }
                    System.Xml.Linq.XAttribute versionAttribute = xml.Root.Attribute(StringResolver.Resolve(539567358));
                    // Reset before reading so a missing attribute gives 0; TryParse also writes 0
                    // when the text is not an integer.
                    documentVersion = 0;
                    if ((versionAttribute != null)) {
                        int.TryParse(versionAttribute.Value, out documentVersion);
                    }
                    // Cleared on each parse that reaches this step; on duplicate keys the first
                    // wins, e.g. two properties with key "a" and values "1" then "2" leave "a"
                    // mapped to "1".
                    importedProperties.Clear();
                    foreach (System.Xml.Linq.XElement propertyElement in xml.Root.Elements(StringResolver.Resolve(539573120))) {
                        if ((importedProperties.ContainsKey(propertyElement.Attribute(StringResolver.Resolve(539591293)).Value) == false)) {
                            importedProperties.Add(propertyElement.Attribute(StringResolver.Resolve(539591293)).Value, propertyElement.Attribute(StringResolver.Resolve(539573229)).Value);
                        }
                    }
                    System.Xml.Linq.XAttribute generationAttribute = xml.Root.Element(StringResolver.Resolve(539573142))?.Attribute(StringResolver.Resolve(539567216));
                    // A missing element or attribute gives ModelGeneration.None; a name that is
                    // not a member makes Enum.Parse throw, which the catch below logs.
                    modelGeneration = ((generationAttribute == null) 
                                ? ModelGeneration.None : ((ModelGeneration)(System.Enum.Parse(typeof(ModelGeneration), generationAttribute.Value))));
                }
                catch (System.Exception ex) {
                    FileLogger.Error(StringResolver.Resolve(539587480), ex);
                }
            }
        }
        
        public sealed class FileLinkInfo {
            
            public string linkId;
            
            public string linkName;
            
            public string linkPath;
            
            /// <summary>
            /// Joins id, separator, name, separator and path; string.Concat treats null parts as
            /// empty, so id "7", name "A" and a null path give "7", the separator, "A", then the
            /// separator again.
            /// </summary>
            public override string ToString() {
                string[] parts = new string[5];
                parts[0] = this.linkId;
                parts[1] = StringResolver.Resolve(539573034);
                parts[2] = this.linkName;
                parts[3] = StringResolver.Resolve(539573034);
                parts[4] = this.linkPath;
                return string.Concat(parts);
            }
        }
        
        /// <summary>
        /// Only levelId and levelName are read here, by GetLevelNames.
        /// </summary>
        public sealed class LevelInfo2 {
            
            public long levelId;
            
            public string levelName;
            
            public string levelCode;
            
            public string levelDescription;
            
            public LevelUserType userType;
            
            public double? elevation;
        }
        
        /// <summary>
        /// Entry type for the itemChanges and pendingChanges lists; none of the shown methods read
        /// its fields.
        /// </summary>
        public sealed class ExportItem {
            
            public long id;
            
            public long? parentId;
            
            public enum ExportItemAction {
                
                New,
                
                Update,
                
                Delete,
                
                Invalid,
            }
            
            public ExportItem.ExportItemAction action;
            
            public string name;
            
            public string oldName;
            
            public string category;
            
            public string uniqueId;
            
            public string path;
        }
    }
}
