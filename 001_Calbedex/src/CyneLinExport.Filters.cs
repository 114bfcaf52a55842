/*
 * Holds helpers nested in the partial CyneLinExport class: predicate and projection methods on a
 * single shared DelegateCache instance, two matchers that carry their comparison target in a
 * field, and a builder that turns the elements of a Revit view into an XDocument. The builder
 * collects the view's visible elements, adds their types, and writes the element section. It then
 * writes an enumeration section from its dictionaries of categories, storage types, display units
 * and parameter groups. Element and attribute names come from StringResolver.Resolve rather than
 * literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Autodesk.Revit.DB;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using App.Assets.Columns;
using Calbedex.Plugins.Core.RPC;

public sealed partial class CyneLinExport
{
    private sealed partial class ElementFilter2
    {
        /// <summary>
        /// Forwards to Filter, so the check can be passed wherever a method taking an Element is
        /// expected.
        /// </summary>
        internal bool MatchesElement(Element element)
        {
            return this.Filter(element);
        }
    }

    [Serializable]
    private sealed class DelegateCache
    {
        /// <summary>
        /// Each static delegate field starts as null. Within this class only IsFlaggedEntry is
        /// assigned, lazily in HasAnyEntries, so any other field must be set elsewhere before it is
        /// invoked.
        /// </summary>
        public static Func<BoxCADProperty, KeyValueRPC_IDString> PropertyToKeyValue;
        public static Func<Tuple<string, string>, RevitFmRoomMapping> TupleToRoomMapping;
        public static Func<Tuple<string, string>, RoomLevelMapping> TupleToRoomLevelMapping;
        public static Func<Element, bool> HasBoundingBox;
        public static Func<Element, bool> IsNotLink;
        public static Func<UploadSession.ExportItem, string> EntityToString;
        public static Func<UploadSession.ExportItem, string> EntityToKey;
        public static Func<UploadSession.ExportItem, bool> EntityIsCreated;
        public static Func<UploadSession.ExportItem, bool> EntityIsNew;
        public static Func<Calbedex.Plugins.Core.RPC.Environment> EnvironmentFactory;
        public static Func<object, string> ObjectToText;
        public static Func<string, bool> IsStringMatch;
        public static Func<UploadSession.ExportItem, bool> EntityIsDeleted;
        public static Func<UploadSession.ExportItem, string> EntityToLabel;
        public static Func<FileReference, bool> IsFileEntry;
        public static Func<FileReference, bool> IsFolderEntry;
        public static Predicate<BoxCADFile> IsBoxFileModel;
        public static Func<BoxCADFile, bool> IsBoxFileReady;
        public static Func<ExportFile, long> FileSizeOf;
        public static Func<FileReference, bool> IsRootEntry;
        public static Func<FileReference, bool> IsFlaggedEntry;
        public static Func<ExportFile, bool> HasFileEntries;
        public static Func<UploadSession.ExportItem, string> EntityToPath;
        public static Func<Assembly, string> AssemblyToInfo;
        public static Func<string, string> NormalizeText;
        public static Func<FileReference, bool> IsEntryActive;
        public static Func<FileReference, bool> IsEntryVisible;
        public static Func<Line, XYZ> LineToOrigin;
        public static Func<XYZ, double> ConvertPointX;
        public static Func<XYZ, double> ConvertPointY;
        public static Func<XYZ, double> ConvertPointZ;
        public static Func<Grid, string> GridToName;
        public static Func<Level, double> LevelToElevation;
        /// <summary>
        /// Single shared instance, created when the class is first used, through which the instance
        /// methods below can be reached.
        /// </summary>
        public static readonly DelegateCache Instance = new DelegateCache();

        internal RevitFmRoomMapping CreateRoomMapping(Tuple<string, string> mapping)
        {
            // Item1 becomes CyvaNixMatchName and Item2 becomes RevitParameterName; a null tuple
            // throws.
            return new RevitFmRoomMapping() { CyvaNixMatchName = mapping.Item1, RevitParameterName = mapping.Item2 };
        }

        /// <summary>
        /// Passing null asks Revit for the model bounding box rather than one tied to a view; null
        /// means the element has no extent.
        /// </summary>
        internal bool HasBounds(Element element) => element.get_BoundingBox(null) != null;

        /// <summary>
        /// Accepts elements with a bounding box that are no link types and belong to a built-in category.
        /// </summary>
        internal bool IsSupportedElement(Element element)
        {
            // Checks run from cheapest to most specific: no bounding box, then the two link type
            // kinds, and only then the category check decides.
            if (element.get_BoundingBox(null) == null)
            {
                return false;
            }

            if (element is RevitLinkType)
            {
                return false;
            }

            if (element is CADLinkType)
            {
                return false;
            }
            return CyneLinExport.IsBuiltInCategoryElement(element);
        }

        internal string GetEntityLabel(UploadSession.ExportItem item) => item.Name;

        internal string GetEntityCode(UploadSession.ExportItem item) => item.ExternalId;

        /// <summary>
        /// IsNewEntity and IsNewEntityFlag give the same result; both compare State with New.
        /// </summary>
        internal bool IsNewEntity(UploadSession.ExportItem item) => item.State == UploadSession.ExportItem.ExportState.New;

        internal bool IsNewEntityFlag(UploadSession.ExportItem item) => item.State == UploadSession.ExportItem.ExportState.New;

        /// <summary>
        /// Goes through the static ApiSession, so that session must exist before this is called.
        /// </summary>
        internal Calbedex.Plugins.Core.RPC.Environment GetEnvironment() => CyneLinExport.ApiSession.GetEnvironment();

        /// <summary>
        /// Non-string values give null, as does a string that matches none of the listed values; an
        /// int such as 5 fails the cast and returns null at once.
        /// </summary>
        internal string MapKind(object value)
        {
            string text = value as string;
            if (text == null)
            {
                return null;
            }
            // Three different inputs collapse to one result here, and the next two checks both map
            // to the same second result.
            if (text == StringResolver.Resolve(539587793) || text == StringResolver.Resolve(539587778) || text == StringResolver.Resolve(539606920))
            {
                return StringResolver.Resolve(539587615);
            }
            if (text == StringResolver.Resolve(539603282))
            {
                return StringResolver.Resolve(539605707);
            }
            if (text == StringResolver.Resolve(539587638))
            {
                return StringResolver.Resolve(539605707);
            }
            if (text == StringResolver.Resolve(539587627))
            {
                return StringResolver.Resolve(539587694);
            }
            return null;
        }

        /// <summary>
        /// A string argument makes StartsWith compare culture-sensitively; a null text throws.
        /// </summary>
        internal bool HasPrefix(string text) => text.StartsWith(StringResolver.Resolve(539587649));

        internal bool IsDeletedEntity(UploadSession.ExportItem item) => item.State == UploadSession.ExportItem.ExportState.Delete;

        /// <summary>
        /// This method and the other entry checks below all return IsPlaceholder and differ only in
        /// name.
        /// </summary>
        internal bool CheckEntryFlag(FileReference entry) => entry.IsPlaceholder;

        internal bool CheckEntryState(FileReference entry) => entry.IsPlaceholder;

        internal bool CheckBoxFileModel(BoxCADFile file) => file.ModelFile;

        internal bool CheckBoxFileModelAlt(BoxCADFile file) => file.ModelFile;

        /// <summary>
        /// Reads the archive's size from disk, so a missing file at archivePath throws instead of
        /// returning zero.
        /// </summary>
        internal long GetFileLength(ExportFile file) => new FileInfo(file.archivePath).Length;

        internal bool CheckEntryMark(FileReference entry) => entry.IsPlaceholder;

        internal bool HasAnyEntries(ExportFile file)
        {
            // The lambda is stored in the shared static field on first use and reused by later
            // calls.
            if (IsFlaggedEntry == null)
            {
                IsFlaggedEntry = entry => entry.IsPlaceholder;
            }
            // Any runs first, so Files must be non-null even when ExportForRevit is true. With no
            // placeholder entries and ExportForRevit false, the result is false.
            return file.Files.Any(IsFlaggedEntry) || file.ExportForRevit;
        }

        internal string GetEntityPath(UploadSession.ExportItem item) => item.Name;

        internal string DescribeAssembly(Assembly assembly)
        {
            string[] parts = assembly.FullName.Split(new char[] { ',' });
            string text = parts[0] + StringResolver.Resolve(539609530) + parts[1];
            // Location is not read for dynamic assemblies because it throws for them. The file
            // version is appended only when a non-empty location exists to read it from.
            return text + StringResolver.Resolve(539582155) + (assembly.IsDynamic ? string.Empty : assembly.Location) + StringResolver.Resolve(539609530)
                + (assembly.IsDynamic || string.IsNullOrEmpty(assembly.Location) ? string.Empty : StringResolver.Resolve(539582012) + FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);
        }

        /// <summary>
        /// Returns the same string instance; a null text throws.
        /// </summary>
        internal string CloneText(string text) => text.ToString();

        internal bool CheckEntryValue(FileReference entry) => entry.IsPlaceholder;

        internal bool CheckEntryStatus(FileReference entry) => entry.IsPlaceholder;

        internal XYZ GetLineOrigin(Line line) => line.Origin;

        /// <summary>
        /// Coordinates are returned as stored, in Revit internal units, with no conversion.
        /// </summary>
        internal double GetPointX(XYZ point) => point.X;

        internal double GetPointY(XYZ point) => point.Y;

        internal double GetPointZ(XYZ point) => point.Z;
    }

    private sealed class BoxFileMatcher
    {
        public UploadSession.ExportItem Target;

        /// <summary>
        /// Target must be assigned first, or this throws. The ids are compared ordinally and
        /// case-sensitively.
        /// </summary>
        internal bool MatchesExternalId(BoxCADFile fileInfo)
        {
            return fileInfo.ExternalID == this.Target.ExternalId;
        }
    }

    private sealed class KeyFilter
    {
        public HashSet<string> Keys;

        internal bool ContainsKey(KeyValuePair<string, string> fileType)
        {
            // Lookup follows the comparer of the Keys set, which must be assigned before use.
            return Keys.Contains(fileType.Key);
        }
    }

    /// <summary>
    /// Builds the XML export of the elements of a view together with the enumerations their parameters refer to.
    /// </summary>
    private sealed partial class ElementXmlBuilder
    {
        private Document document;
        /// <summary>
        /// Set only at the end of a successful BuildXml and never reset, which makes the builder
        /// single-use.
        /// </summary>
        private bool written;
        private SolidFaceCache exportSettings;
        private List<Element> elements = new List<Element>();
        /// <summary>
        /// Each of these dictionaries feeds one list in the enumeration section; its int value is
        /// written as that entry's id.
        /// </summary>
        private Dictionary<StorageType, int> storageTypeCounts = new Dictionary<StorageType, int>();
        private Dictionary<long, Category> categories = new Dictionary<long, Category>();
        private Dictionary<DisplayUnitType, int> displayUnitIndex = new Dictionary<DisplayUnitType, int>();
        private Dictionary<BuiltInParameterGroup, int> groupCounts = new Dictionary<BuiltInParameterGroup, int>();

        public ElementXmlBuilder(Document doc, SolidFaceCache exportSettings)
        {
            this.document = doc;
            this.exportSettings = exportSettings;
        }

        /// <summary>
        /// Build the XML document for the elements visible in the view. Can only be called once.
        /// </summary>
        /// <returns>Return XML document</returns>
        public XDocument BuildXml(CategoryIdResolver categoryResolver, View view, byte[] reference, Document doc)
        {
            // A second call throws instead of rebuilding from the already collected elements.
            if (written)
                throw new Exception(StringResolver.Resolve(539528063));
            // Elements and then their types are gathered before any XML is written, because the
            // element section is built from that list.
            CollectVisibleElements(view);
            AddElementTypes();

            var database = BuildElementXml(categoryResolver, view, doc);
            // The enumeration section is built after the element pass but added to the root before
            // it, so readers meet the enumerations first.
            var parameterSource = BuildEnumSection();
            var xDoc = new XDocument();
            var xObjects = new XElement(StringResolver.Resolve(539620190));
            xDoc.Add(xObjects);
            xObjects.Add(parameterSource);
            xObjects.Add(database);
            written = true;
            return xDoc;
        }

        /// <summary>
        /// Collect the categories, storage types, display units and parameter groups that were met during the export.
        /// </summary>
        /// <returns>External parameter structure</returns>
        private XElement BuildEnumSection()
        {
            var parameterSource = new XElement(StringResolver.Resolve(539528033));
            var categorySet = BuildCategorySection(categories);
            var storageTypes = this.CreateEnum(storageTypeCounts);
            var displayUnitsTypes = this.CreateEnum(displayUnitIndex);
            var builtInParameterGroup = this.CreateEnum(groupCounts, StringResolver.Resolve(539528021));
            parameterSource.Add(categorySet);
            parameterSource.Add(storageTypes);
            parameterSource.Add(displayUnitsTypes);
            parameterSource.Add(builtInParameterGroup);
            return parameterSource;
        }

        private XElement BuildCategorySection(Dictionary<long, Category> exportedCategories)
        {
            var xCategories = new XElement(StringResolver.Resolve(539528009));
            // The type attribute is the lowercased class name, "category".
            xCategories.Add(new XAttribute(StringResolver.Resolve(539591293), typeof(Category).Name.ToLower()));
            foreach (var kv in exportedCategories)
            {
                var xValue = new XElement(StringResolver.Resolve(539567552));
                xValue.Add(new XAttribute(StringResolver.Resolve(539567406), kv.Value.Name.ToString()));
                // The dictionary's long key becomes the id attribute, paired with the category's
                // name.
                xValue.Add(new XAttribute(StringResolver.Resolve(539620035), kv.Key));
                xCategories.Add(xValue);
            }
            return xCategories;
        }

        /// <summary>
        /// Format the values of an enumeration as name and id; parameter groups also get their label.
        /// </summary>
        /// <param name="paramCached">Enumeration values and their ids</param>
        /// <returns>External parameter structure</returns>
        private XElement CreateEnum<T>(Dictionary<T, int> paramCached, string nodeName = null)
        {
            var xParams = new XElement(StringResolver.Resolve(539528009));
            // An explicit nodeName overrides the default, so the parameter groups list gets the
            // resolved name. Otherwise StorageType, for example, yields "storagetype".
            var key = nodeName ?? typeof(T).Name.ToLower();
            xParams.Add(new XAttribute(StringResolver.Resolve(539591293), key));
            foreach (var kv in paramCached)
            {
                var xValue = new XElement(StringResolver.Resolve(539567552));

                if (kv.Key is BuiltInParameterGroup)
                {
                    // Goes through object because a generic T cannot be cast straight to an enum
                    // type.
                    var enumKey = (BuiltInParameterGroup)(object)kv.Key;
                    // For parameter groups the name attribute holds the user-visible label, and a
                    // separate attribute keeps the enum name. For other enums, such as
                    // StorageType.Double, the name attribute is just "Double".
                    xValue.Add(new XAttribute(StringResolver.Resolve(539567406), LabelUtils.GetLabelFor(enumKey)));
                    xValue.Add(new XAttribute(StringResolver.Resolve(539527870), kv.Key.ToString()));
                }
                else
                {
                    xValue.Add(new XAttribute(StringResolver.Resolve(539567406), kv.Key.ToString()));
                }
                xValue.Add(new XAttribute(StringResolver.Resolve(539620035), kv.Value));
                xParams.Add(xValue);
            }
            return xParams;
        }
    }
}
