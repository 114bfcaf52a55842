/*
 * Turns Revit elements into an XML element list and packages exported files into archives with XML
 * manifests. ElementXmlBuilder gathers elements that show visible non-curve geometry in a view,
 * appends one type element per distinct type, and emits an Element node per entry with Parameter
 * children. While doing so it records categories, storage types, display units and parameter
 * groups in shared dictionaries. AddElementTypes only finds types of elements already in the list,
 * so it must run after CollectVisibleElements. ExportFile creates a fresh working directory,
 * packages the files listed in Files from it, and deletes it on Dispose.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

public sealed partial class CyneLinExport
{
    private sealed partial class ElementXmlBuilder
    {
        /// <summary>
        /// Each element gets its own try block, so an exception drops that whole Element node, even
        /// if it was half built, while the loop goes on. A failure inside one parameter only drops
        /// that Parameter child.
        /// </summary>
        private XElement BuildElementXml(CategoryIdResolver resolver, View view, Document doc)
        {
            XElement xElement = new XElement("Elements");
            foreach (Element element in this.elements)
            {
                try
                {
                    // Control characters U+001F and U+001D in the display name become spaces
                    // before the XML sanitizing runs.
                    string strName = RevitElementHelpers.SanitizeXmlString(GetElementDisplayName(element).Replace('\u001f', ' ').Replace('\u001d', ' '));
                    XElement xelementUrl = new XElement("Element");
                    // GetCategoryKey also records the category in this.categories as a side
                    // effect. An element without a category gets 0.
                    xelementUrl.Add(new XAttribute("Category", this.GetCategoryKey(element.Category)));
                    xelementUrl.Add(new XAttribute("Name", strName));
                    xelementUrl.Add(new XAttribute("Mesh", resolver.GetCategoryKey(element, false)));
                    xelementUrl.Add(new XAttribute("ElementId", ElementIdExtensions.ToLong(element.Id)));
                    xelementUrl.Add(new XAttribute("TypeId", ElementIdExtensions.ToLong(element.GetTypeId())));
                    xelementUrl.Add(new XAttribute("RevitUniqueId", element.UniqueId));

                    // A synthetic first Parameter child is always written. Its Type and Group are
                    // fixed literals rather than values from the index helpers, and its value is
                    // the element's export id in short-GUID form.
                    XElement xElement2 = new XElement("Parameter");
                    xElement2.Add(new XAttribute("Name", "Phase Created"));
                    xElement2.Add(new XAttribute("Type", 3));
                    xElement2.Add(new XAttribute("Value", GuidShortCodec.ToShortGuid(ExportUtils.GetExportId(doc, element.Id))));
                    xElement2.Add(new XAttribute("Group", -5000100));
                    xelementUrl.Add(xElement2);
                    // IfcGuid is written only when export settings exist and return a signature
                    // for this element id. Otherwise the attribute is left out entirely.
                    string text = (this.exportSettings == null) ? null : this.exportSettings.GetSignature(ElementIdExtensions.ToLong(element.Id));
                    if (text != null)
                    {
                        xelementUrl.Add(new XAttribute("IfcGuid", text));
                    }
                    foreach (Parameter parameter in element.Parameters)
                    {
                        string text2 = RevitElementHelpers.SanitizeXmlString(parameter.Definition.Name);
                        try
                        {
                            // A parameter is kept only if its name is non-empty, it has a value,
                            // and GetParameterSize gives at most 1024. For example, a
                            // 2000-character string is skipped, and StorageType.None (size 1200)
                            // is always skipped.
                            if (!string.IsNullOrEmpty(text2) && parameter.HasValue && this.GetParameterSize(parameter) <= 1024)
                            {
                                InternalDefinition internalDefinition = parameter.Definition as InternalDefinition;
                                // Non-internal (shared or project) definitions always pass this
                                // check. Internal ones must be visible, with the single exception
                                // of the parameter named "Image".
                                if (internalDefinition == null || internalDefinition.Visible || text2 == "Image")
                                {
                                    // These four names are excluded by exact, case-sensitive
                                    // match.
                                    if (!(text2 == "OmniClass Number") && !(text2 == "OmniClass Title") && !(text2 == "Logo Preference") && !(text2 == "highway/choice/strDynamicValue"))
                                    {
                                        XElement xElement3 = new XElement("Parameter");
                                        xElement3.Add(new XAttribute("Name", text2));
                                        xElement3.Add(new XAttribute("Type", this.GetStorageTypeIndex(parameter.StorageType)));
                                        // UnitType is added only for double parameters that
                                        // RevitElementHelpers reports as unit-bearing. Integers
                                        // and strings never carry it.
                                        if (parameter.StorageType == StorageType.Double && RevitElementHelpers.IsUnitBearing(parameter))
                                        {
                                            xElement3.Add(new XAttribute("UnitType", this.GetDisplayUnitIndex(parameter.DisplayUnitType)));
                                        }
                                        string safeString2 = RevitElementHelpers.SanitizeXmlString(RevitElementHelpers.GetParameterDisplayValue(parameter, element.Document));
                                        // A null display value becomes an empty string, so the
                                        // Value attribute is always present.
                                        if (safeString2 == null)
                                        {
                                            safeString2 = string.Empty;
                                        }
                                        xElement3.Add(new XAttribute("Value", safeString2));
                                        // The Type attribute is first set from the real storage
                                        // type and then changed to the String index when the
                                        // display text does not parse in the current culture. For
                                        // example, an integer parameter shown as "Yes" or a length
                                        // shown as 3' 6" ends up typed as a string. Calling
                                        // GetStorageTypeIndex(StorageType.String) also registers
                                        // String in storageTypeCounts.
                                        if (parameter.StorageType == StorageType.Integer)
                                        {
                                            int num;
                                            if (!int.TryParse(safeString2, out num))
                                            {
                                                xElement3.Attribute("Type").Value = this.GetStorageTypeIndex(StorageType.String).ToString();
                                            }
                                        }
                                        else
                                        {
                                            double num2;
                                            if (parameter.StorageType == StorageType.Double && !double.TryParse(safeString2, out num2))
                                            {
                                                xElement3.Attribute("Type").Value = this.GetStorageTypeIndex(StorageType.String).ToString();
                                            }
                                        }
                                        xElement3.Add(new XAttribute("Group", this.GetParameterGroupIndex(parameter.Definition.ParameterGroup)));
                                        xelementUrl.Add(xElement3);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and the loop moves on to the element's next
                            // parameter.
                            FileLogger.Error("Failed to export parameter " + text2 + ", revit has crashed.", ex);
                        }
                    }
                    xElement.Add(xelementUrl);
                }
                catch (Exception ex2)
                {
                    FileLogger.Error("Failed to export element " + element.Name + ", revit has crashed.", ex2);
                }
            }
            return xElement;
        }

        /// <summary>
        /// Returns the category id as a long and keeps the first Category object seen for each id.
        /// Later objects with the same id are not stored again.
        /// </summary>
        private long GetCategoryKey(Category category)
        {
            if (category == null)
            {
                return 0L;
            }
            long num = ElementIdExtensions.ToLong(category.Id);
            if (!this.categories.ContainsKey(num))
            {
                this.categories[num] = category;
            }
            return num;
        }

        private int GetDisplayUnitIndex(DisplayUnitType unitType)
        {
            return this.GetOrAddIndex<DisplayUnitType>(this.displayUnitIndex, unitType);
        }

        /// <summary>
        /// Gives a rough size used only against the 1024 limit in BuildElementXml. Numbers get
        /// their byte count (4 for Integer, 8 for Double, 8 for an ElementId as a long). Strings
        /// get their character count. None, and strings that cannot be read, get 1200, so they
        /// always exceed the limit. Any other storage type gets 0.
        /// </summary>
        private int GetParameterSize(Parameter parameter)
        {
            int result;
            switch (parameter.StorageType)
            {
                case StorageType.None:
                    result = 1200;
                    break;
                case StorageType.Integer:
                    result = BitConverter.GetBytes(parameter.AsInteger()).Length;
                    break;
                case StorageType.Double:
                    result = BitConverter.GetBytes(parameter.AsDouble()).Length;
                    break;
                case StorageType.String:
                    try
                    {
                        string text = parameter.AsString();
                        if (text != null)
                        {
                            result = text.ToCharArray().Length;
                            break;
                        }
                        // When AsString returns null, the formatted value string is measured
                        // instead.
                        string text2 = parameter.AsValueString();
                        if (text2 != null)
                        {
                            result = text2.ToCharArray().Length;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        result = 1200;
                        break;
                    }
                    // Reached when both AsString and AsValueString are null, so the parameter
                    // counts as oversized.
                    result = 1200;
                    break;
                case StorageType.ElementId:
                    result = BitConverter.GetBytes(ElementIdExtensions.ToLong(parameter.AsElementId())).Length;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        private int GetStorageTypeIndex(StorageType storageType)
        {
            return this.GetOrAddIndex<StorageType>(this.storageTypeCounts, storageType);
        }

        private int GetParameterGroupIndex(BuiltInParameterGroup group)
        {
            return this.GetOrAddIndex<BuiltInParameterGroup>(this.groupCounts, group);
        }

        /// <summary>
        /// The first time a key is seen, its GetHashCode result is stored as its index. Equal keys
        /// therefore always return the same number, and the dictionary also records which keys were
        /// used during the export.
        /// </summary>
        private int GetOrAddIndex<T>(Dictionary<T, int> indices, T key)
        {
            if (!indices.ContainsKey(key))
            {
                indices[key] = key.GetHashCode();
            }
            return indices[key];
        }

        /// <summary>
        /// The collector is scoped to the view, so only elements the view collects are considered,
        /// and element types are excluded. Geometry is requested with the view set, without
        /// references and without non-visible objects, so the visibility checks below see the
        /// view's own geometry.
        /// </summary>
        private void CollectVisibleElements(View view)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(this.document, view.Id);
            Options options = this.document.Application.Create.NewGeometryOptions();
            if (options != null)
            {
                options.ComputeReferences = false;
                options.IncludeNonVisibleObjects = false;
                if (view != null)
                {
                    options.View = view;
                }
            }
            foreach (Element element in filteredElementCollector.WhereElementIsNotElementType())
            {
                if (element != null)
                {
                    // An element with no geometry for these options, or whose geometry element is
                    // not visible, is skipped.
                    GeometryElement geometryElement = element.get_Geometry(options);
                    if (geometryElement != null && geometryElement.Visibility == Visibility.Visible)
                    {
                        bool flag = false;
                        // The element is kept once any visible geometry object that is not a Curve
                        // is found. Elements made only of curves, such as model lines, are left
                        // out.
                        foreach (GeometryObject geometryObject in geometryElement)
                        {
                            if (geometryObject.Visibility == Visibility.Visible && !(geometryObject is Curve))
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (flag)
                        {
                            this.elements.Add(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each distinct type id is collected once and only the first Element seen for it is kept.
        /// For example, three walls of the same type add one type element. Elements whose type id
        /// resolves to no element add nothing.
        /// </summary>
        private void AddElementTypes()
        {
            Dictionary<long, Element> dictionary = new Dictionary<long, Element>();
            foreach (Element element in this.elements)
            {
                Element element2 = this.document.GetElement(element.GetTypeId());
                if (element2 != null)
                {
                    if (!dictionary.ContainsKey(ElementIdExtensions.ToLong(element2.Id)))
                    {
                        dictionary[ElementIdExtensions.ToLong(element2.Id)] = element2;
                    }
                }
            }
            // Types are appended after all instances, so the list holds the instances first and
            // then the types.
            foreach (KeyValuePair<long, Element> keyValuePair in dictionary)
            {
                Element value = keyValuePair.Value;
                this.elements.Add(value);
            }
        }
    }

    internal sealed partial class ExportFile : IDisposable
    {
        private string workingDirectory;

        public string ProjectName;

        public string ProjectCode;

        public Vector3 Origin;

        public double Rotation;

        public Vector3 SurveyPoint;

        public List<LevelUserEntry> Levels;

        /// <summary>
        /// Set by packaging. Dispose deletes this file separately because in the non-Revit path it
        /// is a temp file outside the working directory.
        /// </summary>
        public string archivePath;

        public bool ExportForRevit;

        /// <summary>
        /// Set only on the Revit path. The file sits inside the working directory, so the recursive
        /// directory delete in Dispose removes it.
        /// </summary>
        public string secondArchivePath;

        public string ProjectAddress;

        public string Identifier;

        public string Label;

        /// <summary>
        /// Holds the file name of the second archive after a Revit packaging run.
        /// </summary>
        public string archiveFileName;

        public ExportOptions2 ExportSettings;

        /// <summary>
        /// Paths in these references are relative to the working directory and double as archive
        /// entry names.
        /// </summary>
        public List<FileReference> Files = new List<FileReference>();

        public string Revision = StringResolver.Resolve(539620312);

        /// <summary>
        /// These nodes are copied into the manifest's format element on both packaging paths.
        /// </summary>
        public List<XElement> ExtraElements = new List<XElement>();

        public ExportFile(string directory)
        {
            this.InitializeDirectory(directory);
        }

        /// <summary>
        /// A temp file is created only to reserve a unique path and is deleted right away. Without
        /// the delete, InitializeDirectory would throw because a file already sits at that path.
        /// </summary>
        public ExportFile()
        {
            string directory = TempFiles.CreateTempFile();
            File.Delete(directory);
            this.InitializeDirectory(directory);
        }

        public string WorkingDirectory()
        {
            return this.workingDirectory;
        }

        private void SetWorkingDirectory(string directory)
        {
            this.workingDirectory = directory;
        }

        /// <summary>
        /// Refuses any path that already exists as a file or directory, so the working directory is
        /// always newly created by this instance. Dispose relies on that when it deletes the
        /// directory recursively.
        /// </summary>
        private void InitializeDirectory(string directory)
        {
            if (File.Exists(directory))
            {
                throw new Exception(StringResolver.Resolve(539620302));
            }
            if (Directory.Exists(directory))
            {
                throw new Exception(StringResolver.Resolve(539620130));
            }
            Directory.CreateDirectory(directory);
            this.SetWorkingDirectory(directory);
        }

        private void WriteManifest(string version)
        {
            XDocument xDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), Array.Empty<object>());
            XElement xElement = new XElement(StringResolver.Resolve(539620190));
            xDocument.Add(xElement);
            xElement.SetAttributeValue("ModelId", this.ProjectName.Replace('\u001f', ' '));
            xElement.SetAttributeValue("ModelVersion", this.ProjectCode);
            // Position is Origin minus SurveyPoint rotated by Rotation. The format "0.######"
            // keeps up to six decimals, so 1.5 gives "1.5" and 0.1234567 gives "0.123457".
            xElement.SetAttributeValue("Position", (this.Origin - global::Identifier.FromAngle(this.Rotation).Rotate(this.SurveyPoint)).ToString2("0.######"));
            // Formatting with the invariant culture keeps the decimal separator a dot whatever the
            // user's locale.
            xElement.SetAttributeValue("Heading", this.Rotation.ToString("0.######", CultureInfo.InvariantCulture));
            xElement.SetAttributeValue("Version", "1.0");
            XElement xElement2 = new XElement("Manifest");
            xElement2.SetAttributeValue("Format", "CalbedexCmFormat");
            xElement2.SetAttributeValue("Manifest", version);
            foreach (XElement xElement3 in this.ExtraElements)
            {
                xElement2.Add(xElement3);
            }
            xElement2.SetAttributeValue("Offset", this.SurveyPoint.ToString2("0.######"));
            xElement.Add(xElement2);
            if (this.Levels != null)
            {
                foreach (LevelUserEntry level in this.Levels)
                {
                    XElement xElement4 = new XElement("Plane");
                    xElement.Add(xElement4);
                    xElement4.SetAttributeValue("Name", level.Name.Replace('\u001f', ' '));
                    // Type holds the level's active flag as the text "True" or "False".
                    xElement4.SetAttributeValue("Type", level.GetIsActive().ToString());
                    xElement4.SetAttributeValue("Key", level.GetCode());
                    // Level offsets are relative to Origin.Y. For example, an elevation of 12.5
                    // with Origin.Y of 2.5 gives "10".
                    xElement4.SetAttributeValue("Offset", (level.GetElevation() - this.Origin.Y).ToString(CultureInfo.InvariantCulture));
                }
            }
            foreach (FileReference file in this.Files)
            {
                xElement.Add(file.CreateManifest(this.SurveyPoint));
            }
            // PackageFiles later adds a file with this same resolved name from the working
            // directory, so both calls must keep using one name.
            xDocument.Save(Path.Combine(this.WorkingDirectory(), StringResolver.Resolve(539620209)));
        }

        /// <summary>
        /// The steps run in a fixed order. First the Revit manifest is written and zipped with the
        /// main file, stored under the manifest entry name. Then the details document is written
        /// and zipped with the filtered files into a second archive. Random file names keep the
        /// archives from clashing with exported files in the same directory.
        /// </summary>
        private void PackageForRevit(CadProgram program, string version, string format)
        {
            this.WriteManifestForRevit(program, version, format);
            this.archivePath = Path.ChangeExtension(Path.Combine(this.WorkingDirectory(), Path.GetRandomFileName()), StringResolver.Resolve(539620190));
            ArchiveWriter archive = new ArchiveWriter(this.archivePath, true);
            // Find returns the first reference that matches the cached predicate, and that file is
            // the one put in the first archive.
            FileReference mainFile = this.Files.Find(DelegateCache.FirstMatchPredicate ?? (DelegateCache.FirstMatchPredicate = DelegateCache.Instance.MatchesFirst));
            archive.AddFile(Path.Combine(this.WorkingDirectory(), mainFile.Path), mainFile.Path);
            archive.AddFile(Path.Combine(this.WorkingDirectory(), StringResolver.Resolve(539620167)), StringResolver.Resolve(539620209));
            archive.Save();
            this.WriteDetails(program, version, format);
            this.secondArchivePath = Path.ChangeExtension(Path.Combine(this.WorkingDirectory(), Path.GetRandomFileName()), "mshard");
            ArchiveWriter secondArchive = new ArchiveWriter(this.secondArchivePath, true);
            // The details document is stored under the same entry name that the manifest uses in
            // the first archive.
            secondArchive.AddFile(Path.Combine(this.WorkingDirectory(), StringResolver.Resolve(539620001)), StringResolver.Resolve(539620209));
            foreach (FileReference file in this.Files.Where(DelegateCache.ArchiveFilter ?? (DelegateCache.ArchiveFilter = DelegateCache.Instance.IsArchiveEntry)))
            {
                secondArchive.AddFile(Path.Combine(this.WorkingDirectory(), file.Path), file.Path);
            }
            secondArchive.Save();
            this.archiveFileName = Path.GetFileName(this.secondArchivePath);
        }

        /// <summary>
        /// With ExportForRevit set, the Revit path runs alone and returns, so WriteManifest is not
        /// called. Otherwise the manifest is written first because it is zipped together with the
        /// files.
        /// </summary>
        internal void PackageFiles(string version)
        {
            if (this.ExportForRevit)
            {
                this.PackageForRevit(CadProgram.Revit, version, StringResolver.Resolve(539578459));
                return;
            }
            FileLogger.Info(StringResolver.Resolve(539527952), null);
            this.WriteManifest(version);
            // A temp file path is reserved and then deleted, so the archive is written to a free
            // path outside the working directory.
            this.archivePath = TempFiles.CreateTempFile();
            File.Delete(this.archivePath);
            ArchiveWriter archive = new ArchiveWriter(this.archivePath, true);
            // Placeholder references are skipped. Each remaining file keeps its relative path as
            // its entry name.
            foreach (string fileName in this.Files
                .Where(DelegateCache.IsPackagedFilter ?? (DelegateCache.IsPackagedFilter = DelegateCache.Instance.IsNotEmbedded))
                .Select(DelegateCache.FileNameSelector ?? (DelegateCache.FileNameSelector = DelegateCache.Instance.SelectFileName)))
            {
                archive.AddFile(Path.Combine(this.WorkingDirectory(), fileName), fileName);
            }
            archive.AddFile(Path.Combine(this.WorkingDirectory(), StringResolver.Resolve(539620209)), StringResolver.Resolve(539620209));
            archive.Save();
        }

        private void WriteManifestForRevit(CadProgram program, string version, string format)
        {
            XDocument xDocument = new XDocument(new XDeclaration(StringResolver.Resolve(539620085), StringResolver.Resolve(539620075), StringResolver.Resolve(539620063)), Array.Empty<object>());
            XElement root = new XElement(StringResolver.Resolve(539620190));
            xDocument.Add(root);
            root.SetAttributeValue(StringResolver.Resolve(539620053), this.ProjectName.Replace('\u001f', ' '));
            root.SetAttributeValue(StringResolver.Resolve(539619855), StringResolver.Resolve(539620093));
            root.SetAttributeValue(StringResolver.Resolve(539620035), this.ProjectCode);
            // The program element is named after the lowercased CadProgram value, and an attribute
            // with that same name carries the version.
            XElement programElement = new XElement(program.ToString().ToLower());
            programElement.SetAttributeValue(StringResolver.Resolve(539603133), format);
            programElement.SetAttributeValue(program.ToString().ToLower(), version);
            programElement.SetAttributeValue(StringResolver.Resolve(539619831), this.Identifier);
            foreach (XElement extraElement in this.ExtraElements)
            {
                programElement.Add(extraElement);
            }
            programElement.SetAttributeValue(StringResolver.Resolve(539619948), this.SurveyPoint.ToString2(StringResolver.Resolve(539619898)));
            root.Add(programElement);
            // Only references passing the manifest filter are listed. Each entry is built relative
            // to SurveyPoint.
            foreach (FileReference file in this.Files.Where(DelegateCache.ManifestFilter ?? (DelegateCache.ManifestFilter = DelegateCache.Instance.IsManifestEntry)))
            {
                root.Add(file.CreateEntryElement(this.SurveyPoint));
            }
            xDocument.Save(Path.Combine(this.WorkingDirectory(), StringResolver.Resolve(539620167)));
        }

        private void WriteDetails(CadProgram program, string version, string format)
        {
            XDocument xDocument = new XDocument(new XDeclaration(StringResolver.Resolve(539620085), StringResolver.Resolve(539620075), StringResolver.Resolve(539620063)), Array.Empty<object>());
            XElement root = new XElement(StringResolver.Resolve(539619820));
            root.SetAttributeValue(StringResolver.Resolve(539619831), this.ProjectCode);
            // Uses the same Origin, rotated SurveyPoint and Rotation arithmetic as Position in
            // WriteManifest.
            root.SetAttributeValue(StringResolver.Resolve(539622466), (this.Origin - global::Identifier.FromAngle(this.Rotation).Rotate(this.SurveyPoint)).ToString2(StringResolver.Resolve(539619898)));
            root.SetAttributeValue(StringResolver.Resolve(539619885), this.Rotation.ToString(StringResolver.Resolve(539619870), CultureInfo.InvariantCulture));
            root.SetAttributeValue(StringResolver.Resolve(539606267), this.Revision);
            xDocument.Add(root);
            XElement project = new XElement(StringResolver.Resolve(539619805));
            project.SetAttributeValue(StringResolver.Resolve(539591474), this.ProjectName.Replace('\u001f', ' '));
            project.SetAttributeValue(StringResolver.Resolve(539619792), StringResolver.Resolve(539619973));
            project.SetAttributeValue(StringResolver.Resolve(539619831), this.Identifier);
            project.SetAttributeValue(StringResolver.Resolve(539619855), StringResolver.Resolve(539620093));
            root.Add(project);
            // Every reference that is not an ExcludedItem is opened from the working directory and
            // hashed. The using block closes each stream before the next file is opened.
            foreach (FileReference file in this.Files.Where(DelegateCache.NonCadFilter ?? (DelegateCache.NonCadFilter = item => !(item is ExcludedItem))))
            {
                using (FileStream stream = File.OpenRead(Path.Combine(this.WorkingDirectory(), file.Path)))
                {
                    string hash = ComputeHash(stream);
                    root.Add(file.CreateNamedElement(hash));
                }
            }
            // The levels block is added only when at least one level exists. Offsets are relative
            // to Origin.Y, as in WriteManifest.
            if (this.Levels != null && this.Levels.Count > 0)
            {
                XElement levels = new XElement(StringResolver.Resolve(539619777));
                foreach (LevelUserEntry level in this.Levels)
                {
                    XElement levelElement = new XElement(StringResolver.Resolve(539619636));
                    levelElement.SetAttributeValue(StringResolver.Resolve(539591293), level.Name.Replace('\u001f', ' '));
                    levelElement.SetAttributeValue(StringResolver.Resolve(539619831), level.GetCode());
                    levelElement.SetAttributeValue(StringResolver.Resolve(539619750), (level.GetElevation() - this.Origin.Y).ToString(CultureInfo.InvariantCulture));
                    levels.Add(levelElement);
                }
                root.Add(levels);
            }
            xDocument.Save(Path.Combine(this.WorkingDirectory(), StringResolver.Resolve(539620001)));
        }

        /// <summary>
        /// Takes the stream's MD5 digest in base64, prefixes it with fixed text, and hashes that
        /// string again with HashUtil.
        /// </summary>
        private static string ComputeHash(FileStream stream)
        {
            return HashUtil.HashString("sha256:" + HashUtil.GetMd5Base64FromStream(stream));
        }

        /// <summary>
        /// Exceptions are swallowed so disposing never throws. Both deletes share one try block, so
        /// if the directory delete fails, the archive delete is skipped.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Directory.Delete(this.WorkingDirectory(), true);
                if (this.archivePath != null && File.Exists(this.archivePath))
                {
                    File.Delete(this.archivePath);
                }
            }
            catch (Exception)
            {
            }
        }

        [Serializable]
        internal sealed partial class DelegateCache
        {
            public static Func<FileReference, bool> IsPackagedFilter;

            public static Func<FileReference, string> FileNameSelector;

            public static Predicate<FileReference> FirstMatchPredicate;

            public static Func<FileReference, bool> ArchiveFilter;

            public static Func<FileReference, bool> ManifestFilter;

            public static Func<FileReference, bool> NonCadFilter;

            public static readonly DelegateCache Instance = new DelegateCache();

            internal bool IsNotEmbedded(FileReference file)
            {
                // Returns true for references that are not placeholders, so PackageFiles zips only
                // those.
                return !file.IsPlaceholder;
            }

            internal string SelectFileName(FileReference file)
            {
                // The relative path serves both to locate the file in the working directory and as
                // its archive entry name.
                return file.Path;
            }
        }
    }
}
