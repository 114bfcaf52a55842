/*
 * Holds the settings for exporting and uploading one CAD file and saves part of them to XML text
 * and reads them back. Public fields carry the job, project, naming and export choices, plus lists
 * of model lines, options and child configurations. SetDocument binds a Revit document to the
 * calling thread, and GetDocument hands it out only on that same thread. Serialize builds an XML
 * element tree from the two export settings, the included and excluded item names, model type and
 * version, parameter mappings and generation. Deserialize resets those parts, then refills them
 * from the text, logging any parse failure instead of throwing it.
 */
namespace App.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Xml.Linq;
    using Autodesk.Revit.DB;
    using Calbedex.Plugins.Core.RPC;
    using Calbedex.Plugins.Core.Upload.Models;

    /// <summary>
    /// Settings of a CAD file export and upload, with XML persistence of its export options.
    /// </summary>
    public sealed class BoxCADFileConfiguration
    {
        #region Fields

        /// <summary>
        /// Reached only through GetDocument, which checks that the caller runs on documentThread.
        /// </summary>
        private Document document;

        /// <summary>
        /// Stays null until SetDocument runs, so GetDocument throws on every thread before then,
        /// since Thread.CurrentThread is never null.
        /// </summary>
        private Thread documentThread;

        public UploadJob Job;

        public UploadState State;

        public string ModelName;

        public string ModelPath;

        public bool HasDocumentContent;

        public bool HasDocumentLinks;

        public string Project;

        public int ProjectNumber;

        public int FolderNumber;

        public BoxCADSettings CadSettings;

        public int Revision;

        public int Build;

        public int Phase;

        public int Stage;

        public ModelGeneration Generation;

        public bool IsNew;

        public int Order;

        public string Comment;

        public bool IsPublished;

        public string Author;

        /// <summary>
        /// Names of levels.
        /// </summary>
        public List<string> Levels;

        public string Discipline;

        public string Zone;

        public string FileName;

        public string LinkName;

        public bool IsPrimarySelected;

        public bool IsSecondarySelected;

        public ExportHandle? PrimaryHandle;

        public ExportHandle? SecondaryHandle;

        public string Status;

        public bool IsModified;

        public int ConfigurationVersion;

        public bool IsLocked;

        /// <summary>
        /// The Revit element id of the model line chosen as the pad region outline.
        /// </summary>
        public long? PadRegionOutline;

        public string OutlineName;

        public bool IsCancelled;

        /// <summary>
        /// Default display title, read from the resource table when the instance is created.
        /// </summary>
        public string Title = ResourceStrings.Get(874441516);

        public List<BoxCADFileConfiguration> Children = new List<BoxCADFileConfiguration>();

        public bool ExportDwg = true;

        public bool ExportDxf = true;

        public bool ExportFbx = true;

        public bool ExportObj = true;

        public ExportSettings PrimaryExportSettings = new ExportSettings();

        public ExportSettings SecondaryExportSettings = new ExportSettings();

        public bool FloorPlans = true;

        public bool IsPadRegionExtended = true;

        public bool IsPadRegionOutput = true;

        public bool LookUpFloorPlans = true;

        public List<Tuple<string, string>> LinkedDocumentFullNamesAndFilePaths = new List<Tuple<string, string>>();

        public List<Tuple<string, string>> LinkedDocumentShortNamesAndFilePaths = new List<Tuple<string, string>>();

        public List<OptionItem> BuiltInOptions = new List<OptionItem>();

        public List<OptionItem> CustomOptions = new List<OptionItem>();

        public List<BoxCADFile> CadFiles = new List<BoxCADFile>();

        public Dictionary<string, string> Properties = new Dictionary<string, string>();

        public List<string> IncludedItems = new List<string>();

        public List<string> ExcludedItems = new List<string>();

        /// <summary>
        /// The model lines chosen for export to this CAD file.
        /// </summary>
        public List<ModelLineInformation> ModelLines = new List<ModelLineInformation>();

        public string ModelType = string.Empty;

        public string ModelVersion = string.Empty;

        public Dictionary<string, string> ParameterIds = new Dictionary<string, string>();

        public Dictionary<string, string> ParameterMappings = new Dictionary<string, string>();

        public bool IncludeSections = true;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the BoxCADFileConfiguration class.
        /// </summary>
        public BoxCADFileConfiguration()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Binds the configuration to a document and the current thread.
        /// </summary>
        public void SetDocument(Document doc)
        {
            // The thread is captured together with the document, so a later SetDocument call from
            // another thread moves ownership to that thread.
            documentThread = Thread.CurrentThread;
            document = doc;
            // Both flags are computed once, at binding time, from the same helper with different
            // flag arguments, and are not refreshed if the document changes afterwards.
            HasDocumentContent = ElementHelper.CheckDocument(document, false, true);
            HasDocumentLinks = ElementHelper.CheckDocument(document, true, false);
        }

        /// <summary>
        /// Returns the bound document; only allowed on the thread that bound it.
        /// </summary>
        public Document GetDocument()
        {
            // Any caller on another thread gets an InvalidOperationException rather than the
            // document.
            if (Thread.CurrentThread != documentThread)
            {
                throw new InvalidOperationException(ResourceStrings.Get(874441561));
            }
            return document;
        }

        public ExportApi CreateExportApi()
        {
            // Job must be set before this call, because its Target supplies the id passed with
            // Project.
            ExportTarget target = Job.Target;
            return new ExportApi(Project, target.Id);
        }

        public CadLink CreateCadLink()
        {
            // Every occurrence of one resource text in FileName is replaced by another before the
            // link is built, and the link id is derived from Project and LinkName.
            string fileName = FileName.Replace(ResourceStrings.Get(874441575), ResourceStrings.Get(874440847));
            return new CadLink(CadLink.CreateId(Project, LinkName), fileName);
        }

        /// <summary>
        /// Maps the element ids of the chosen model lines to their names.
        /// </summary>
        public Dictionary<long, string> GetModelLineNames()
        {
            // When two model lines share an ElementId, the indexer below lets the later one's name
            // overwrite the earlier one's, with no exception.
            Dictionary<long, string> names = new Dictionary<long, string>();
            foreach (ModelLineInformation line in ModelLines)
            {
                names[line.ElementId] = line.ElementName;
            }
            return names;
        }

        /// <summary>
        /// Writes the export options to an XML string.
        /// </summary>
        public string Serialize(string version)
        {
            XElement root = new XElement(ResourceStrings.Get(874425434));
            // The two settings objects and their element names are paired by position, so index 0
            // is always the primary set and index 1 the secondary set.
            ExportSettings[] settings = new ExportSettings[] { PrimaryExportSettings, SecondaryExportSettings };
            string[] settingNames = new string[] { ResourceStrings.Get(874440920), ResourceStrings.Get(874425804) };
            for (int i = 0; i < 2; i++)
            {
                XElement settingElement = new XElement(settingNames[i]);
                // SetAttributeValue with a null value writes no attribute, so a null Value, Name
                // or Options is left out of the XML and comes back as null in Deserialize.
                settingElement.SetAttributeValue(ResourceStrings.Get(874425767), settings[i].Value);
                settingElement.SetAttributeValue(ResourceStrings.Get(874413943), settings[i].Name);
                settingElement.SetAttributeValue(ResourceStrings.Get(874413924), settings[i].Options);
                root.Add(settingElement);
            }

            // Each included item becomes its own element with one attribute, in list order, and
            // excluded items follow the same pattern under a different element name.
            foreach (string item in IncludedItems)
            {
                XElement itemElement = new XElement(ResourceStrings.Get(874440916));
                itemElement.SetAttributeValue(ResourceStrings.Get(874396106), item);
                root.Add(itemElement);
            }

            foreach (string item in ExcludedItems)
            {
                XElement itemElement = new XElement(ResourceStrings.Get(874440900));
                itemElement.SetAttributeValue(ResourceStrings.Get(874396106), item);
                root.Add(itemElement);
            }

            XElement modelElement = new XElement(ResourceStrings.Get(874440949));
            modelElement.SetAttributeValue(ResourceStrings.Get(874440929), ModelType);
            modelElement.SetAttributeValue(ResourceStrings.Get(874413694), ModelVersion);
            root.Add(modelElement);

            // Written as a root attribute rather than a child element, and read back with
            // int.TryParse.
            root.SetAttributeValue(ResourceStrings.Get(874425422), ConfigurationVersion.ToString());

            // The mappings are written from ParameterMappings, one element per key-value pair.
            foreach (KeyValuePair<string, string> mapping in ParameterMappings)
            {
                XElement mappingElement = new XElement(ResourceStrings.Get(874425829));
                mappingElement.SetAttributeValue(ResourceStrings.Get(874396106), mapping.Key);
                mappingElement.SetAttributeValue(ResourceStrings.Get(874425608), mapping.Value);
                root.Add(mappingElement);
            }

            // A null version leaves the attribute off entirely instead of writing an empty value.
            if (version != null)
            {
                root.SetAttributeValue(ResourceStrings.Get(874425444), version);
            }

            XElement generationElement = new XElement(ResourceStrings.Get(874425750));
            // The enum is written as text and parsed back with Enum.Parse in Deserialize.
            generationElement.SetAttributeValue(ResourceStrings.Get(874425784), Generation);
            root.Add(generationElement);

            return root.ToString();
        }

        /// <summary>
        /// Restores the export options from an XML string.
        /// </summary>
        public void Deserialize(string xml)
        {
            // The item lists and both settings objects are reset before any check, so null or
            // unusable input still leaves them empty and blank.
            ExcludedItems.Clear();
            IncludedItems.Clear();
            PrimaryExportSettings = new ExportSettings();
            SecondaryExportSettings = new ExportSettings();
            // Null input returns here, while ModelType, ModelVersion, ConfigurationVersion,
            // ParameterIds and Generation keep their earlier values.
            if (xml == null)
            {
                return;
            }

            // Any text before the first occurrence of the marker is discarded. If the marker is
            // missing, the method returns without parsing.
            int start = xml.IndexOf(ResourceStrings.Get(874426326));
            if (start < 0)
            {
                return;
            }

            // Any failure below, such as malformed XML or an item element missing its attribute,
            // is logged and swallowed. Fields filled before the failing step keep their new
            // values, and later steps are skipped.
            try
            {
                xml = xml.Substring(start);
                XDocument doc = XDocument.Parse(xml);

                foreach (XElement itemElement in doc.Root.Elements(ResourceStrings.Get(874440916)))
                {
                    IncludedItems.Add(itemElement.Attribute(ResourceStrings.Get(874396106)).Value);
                }

                foreach (XElement itemElement in doc.Root.Elements(ResourceStrings.Get(874440900)))
                {
                    ExcludedItems.Add(itemElement.Attribute(ResourceStrings.Get(874396106)).Value);
                }

                // The array holds references to the new objects assigned above, so writing through
                // settings[i] fills PrimaryExportSettings and SecondaryExportSettings directly.
                ExportSettings[] settings = new ExportSettings[] { PrimaryExportSettings, SecondaryExportSettings };
                string[] settingNames = new string[] { ResourceStrings.Get(874440920), ResourceStrings.Get(874425804) };
                for (int i = 0; i < 2; i++)
                {
                    // A missing settings element makes all three attributes null through the
                    // null-conditional calls, which leaves that set's values null.
                    XElement settingElement = doc.Root.Element(settingNames[i]);
                    XAttribute valueAttribute = settingElement?.Attribute(ResourceStrings.Get(874425767));
                    XAttribute nameAttribute = settingElement?.Attribute(ResourceStrings.Get(874413943));
                    XAttribute optionsAttribute = settingElement?.Attribute(ResourceStrings.Get(874413924));
                    settings[i].Value = valueAttribute == null ? null : valueAttribute.Value;
                    settings[i].Name = nameAttribute == null ? null : nameAttribute.Value;
                    settings[i].Options = optionsAttribute == null ? null : optionsAttribute.Value;
                }

                XElement modelElement = doc.Root.Element(ResourceStrings.Get(874440949));
                // Without a model element, ModelType and ModelVersion keep their earlier values. A
                // missing attribute sets the matching field to an empty string.
                if (modelElement != null)
                {
                    XAttribute typeAttribute = modelElement.Attribute(ResourceStrings.Get(874440929));
                    XAttribute versionAttribute = modelElement.Attribute(ResourceStrings.Get(874413694));
                    ModelType = typeAttribute == null ? string.Empty : typeAttribute.Value;
                    ModelVersion = versionAttribute == null ? string.Empty : versionAttribute.Value;
                }

                XAttribute configurationVersion = doc.Root.Attribute(ResourceStrings.Get(874425422));
                // The field is reset to 0 first. TryParse also writes 0 when the text is not a
                // number, so a missing or bad value both give 0.
                ConfigurationVersion = 0;
                if (configurationVersion != null)
                {
                    int.TryParse(configurationVersion.Value, out ConfigurationVersion);
                }

                // Mapping elements are read into ParameterIds. With duplicate keys the first
                // element wins and later ones are skipped instead of throwing.
                ParameterIds.Clear();
                foreach (XElement mappingElement in doc.Root.Elements(ResourceStrings.Get(874425829)))
                {
                    string key = mappingElement.Attribute(ResourceStrings.Get(874396106)).Value;
                    if (!ParameterIds.ContainsKey(key))
                    {
                        ParameterIds.Add(key, mappingElement.Attribute(ResourceStrings.Get(874425608)).Value);
                    }
                }

                XAttribute generation = doc.Root.Element(ResourceStrings.Get(874425750))?.Attribute(ResourceStrings.Get(874425784));
                // A missing element or attribute gives ModelGeneration.None. An unknown name makes
                // Enum.Parse throw, which is caught below and leaves Generation unchanged.
                Generation = generation == null ? ModelGeneration.None : (ModelGeneration)Enum.Parse(typeof(ModelGeneration), generation.Value);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().LogError(ResourceStrings.Get(874440722), ex, false, true);
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// A set of three export option values.
        /// </summary>
        public sealed class ExportSettings
        {
            public string Name;

            public string Value;

            public string Options;

            public override string ToString()
            {
                // The three parts are joined with the same separator text. string.Concat treats a
                // null part as empty, so null fields still produce both separators.
                return string.Concat(new string[]
                {
                    Name,
                    ResourceStrings.Get(874425679),
                    Value,
                    ResourceStrings.Get(874425679),
                    Options
                });
            }
        }

        /// <summary>
        /// Represents a model line which is to potentially be exported in a CAD file.
        /// </summary>
        public sealed class ModelLineInformation
        {
            /// <summary>
            /// The Revit element id of the model line.
            /// </summary>
            public long ElementId;

            /// <summary>
            /// The name of the model line.
            /// </summary>
            public string ElementName;

            /// <summary>
            /// Holds the element's unique id text next to the numeric ElementId.
            /// </summary>
            public string ElementUniqueId;

            public string CategoryName;

            public LevelUserTypeEnum Type;

            /// <summary>
            /// The vertical displacement of the top of the box from the level the model line is drawn on.
            /// </summary>
            public double? DisplacementHeight;
        }

        /// <summary>
        /// An option together with the operation to apply to it.
        /// </summary>
        public sealed class OptionItem
        {
            public long ElementId;

            /// <summary>
            /// Nullable, so an option can have no existing id.
            /// </summary>
            public long? ExistingId;

            public OperationType Operation;

            public string Name;

            public string Category;

            public string Description;

            public string DefaultName;

            public string CustomName;

            /// <summary>
            /// The numeric values run from 0 to 3.
            /// </summary>
            public enum OperationType
            {
                New = 0,
                Update = 1,
                Delete = 2,
                Invalid = 3,
            }
        }

        #endregion
    }
}
