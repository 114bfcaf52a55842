/*
 * Packages exported drawing files together with generated XML manifests into archives, and holds
 * small nested helpers that carry state for predicates, for showing the upload window and for
 * exporting a single sheet or view. CadFileRecord owns a newly created working directory. Callers
 * fill its public fields and Documents with files already written into that directory, call
 * Export, then read ArchivePath (and, on the Revit path, ManifestPath and ManifestFileName), and
 * finally Dispose it to remove the directory. Export either writes one manifest and packs the
 * non-linked documents into a temporary archive, or, when IsRevit is set, builds two archives
 * inside the working directory, each with its own manifest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using App.Cad.Api;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.Models;

public sealed partial class SheetExporter
{
    /// <summary>
    /// Collects the data for one export and owns the working directory where the document files and
    /// manifests are written before they are archived.
    /// </summary>
    internal sealed class CadFileRecord : IDisposable
    {
        /// <summary>
        /// Working directory, set once by InitializeRoot; every manifest and document path is
        /// resolved against it.
        /// </summary>
        private string rootPath;
        public string ProjectName;
        public string ProjectCode;
        /// <summary>
        /// Base point for the manifests: its Y component is subtracted from each level elevation,
        /// and it is the minuend of the offset written in WriteManifest and WriteViewManifest.
        /// </summary>
        public Vector3 Origin;
        public double Elevation;
        public Vector3 Unit;
        public List<ExportRoomInfo> Levels;
        public string ArchivePath;
        public bool IsRevit;
        public string ManifestPath;
        public string Comment;
        public string Source;
        public string Description;
        public string ManifestFileName;
        public DrawingRecord Header;
        /// <summary>
        /// Files placed in the working directory; each record's FileName is relative to
        /// GetRootPath().
        /// </summary>
        public List<ElementRecord> Documents = new List<ElementRecord>();
        /// <summary>
        /// Default written as an attribute of the view manifest root; callers may overwrite it
        /// before Export.
        /// </summary>
        public string Format = StringResolver.ResolveString(-1736847413);
        /// <summary>
        /// Appended as children of the source or program element by whichever manifest writer
        /// Export runs.
        /// </summary>
        public List<XElement> ExtraElements = new List<XElement>();

        /// <summary>
        /// The path must not exist yet, as a file or a directory, or InitializeRoot throws.
        /// </summary>
        public CadFileRecord(string path)
        {
            InitializeRoot(path);
        }

        /// <summary>
        /// The temporary file name is deleted at once so the same name can be reused as a
        /// directory; InitializeRoot would throw if the file were still there.
        /// </summary>
        public CadFileRecord()
        {
            string path = PdfFormatter.GetTempFileName();
            File.Delete(path);
            InitializeRoot(path);
        }

        public string GetRootPath()
        {
            return rootPath;
        }

        private void SetRootPath(string path)
        {
            rootPath = path;
        }

        /// <summary>
        /// Refuses an existing file or directory, so the record never writes into or later deletes
        /// something that was already on disk; the directory is created before the path is stored.
        /// </summary>
        private void InitializeRoot(string path)
        {
            if (File.Exists(path))
            {
                throw new Exception(StringResolver.ResolveString(-1736847395));
            }
            if (Directory.Exists(path))
            {
                throw new Exception(StringResolver.ResolveString(-1736847567));
            }
            Directory.CreateDirectory(path);
            SetRootPath(path);
        }

        /// <summary>
        /// Used only on the non-Revit path. Writes the manifest into the working directory under
        /// the name that Export later uses for the archive entry.
        /// </summary>
        private void WriteManifest(string sourceName)
        {
            var document = new XDocument(new XDeclaration(StringResolver.ResolveString(-1736847642), StringResolver.ResolveString(-1736847624), StringResolver.ResolveString(-1736847668)));
            var root = new XElement(StringResolver.ResolveString(-1736847539));
            document.Add(root);
            // Any U+001F character in the project name is replaced by a space before it is written
            // as an attribute; the level names below get the same treatment.
            root.SetAttributeValue(StringResolver.ResolveString(-1736847674), ProjectName.Replace('\u001F', ' '));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847664), ProjectCode);
            // The offset is Origin minus the result of transforming Unit with the object
            // FontMetrics.Create builds from Elevation.
            Vector3 offset = Origin - FontMetrics.Create(Elevation).Transform(Unit);
            root.SetAttributeValue(StringResolver.ResolveString(-1736851375), offset.Format(StringResolver.ResolveString(-1736847831)));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847810), Elevation.ToString(StringResolver.ResolveString(-1736847859), CultureInfo.InvariantCulture));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847844), StringResolver.ResolveString(-1736847634));
            var source = new XElement(StringResolver.ResolveString(-1736919358));
            source.SetAttributeValue(StringResolver.ResolveString(-1736864594), StringResolver.ResolveString(-1736872888));
            source.SetAttributeValue(StringResolver.ResolveString(-1736919358), sourceName);
            foreach (XElement element in ExtraElements)
            {
                source.Add(element);
            }
            source.SetAttributeValue(StringResolver.ResolveString(-1736847745), Unit.Format(StringResolver.ResolveString(-1736847831)));
            root.Add(source);
            // A null Levels list simply writes no level elements.
            if (Levels != null)
            {
                foreach (ExportRoomInfo level in Levels)
                {
                    var levelElement = new XElement(StringResolver.ResolveString(-1736847780));
                    root.Add(levelElement);
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736851858), level.Name.Replace('\u001F', ' '));
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736847792), level.GetNumber().ToString());
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736847964), level.GetLabel());
                    // Level elevations are stored relative to Origin.Y; for example, a level at
                    // 12.5 with Origin.Y of 2.5 is written as "10" using invariant culture.
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736847947), (level.GetElevation() - Origin.Y).ToString(CultureInfo.InvariantCulture));
                }
            }
            // Every document gets a manifest entry, linked ones included, even though Export
            // leaves linked files out of the archive.
            foreach (ElementRecord record in Documents)
            {
                root.Add(record.CreateManifest(Unit));
            }
            document.Save(Path.Combine(GetRootPath(), StringResolver.ResolveString(-1736847518)));
        }

        /// <summary>
        /// The Revit path returns early and passes sourceName on as the program value. Otherwise
        /// the manifest must be written before the archive is opened, because it is added as the
        /// last entry.
        /// </summary>
        internal void Export(string sourceName)
        {
            if (IsRevit)
            {
                BuildRevitArchive(CadProgram.Revit, sourceName, StringResolver.ResolveString(-1736872888));
                return;
            }
            Logger.Info(StringResolver.ResolveString(-1736919338), null);
            WriteManifest(sourceName);
            // Only a unique name is wanted here, so the temporary file is deleted before
            // PackageArchive is created at that path. This archive lies outside the working
            // directory, so Dispose deletes it separately.
            ArchivePath = PdfFormatter.GetTempFileName();
            File.Delete(ArchivePath);
            var archive = new PackageArchive(ArchivePath, true);
            // Linked records are listed in the manifest but their files are not packed.
            foreach (string fileName in Documents.Where(record => !record.IsLinked).Select(record => record.FileName))
            {
                archive.AddFile(Path.Combine(GetRootPath(), fileName), fileName);
            }
            archive.AddFile(Path.Combine(GetRootPath(), StringResolver.ResolveString(-1736847518)), StringResolver.ResolveString(-1736847518));
            archive.Close();
        }

        /// <summary>
        /// Produces two archives inside the working directory, so deleting that directory in
        /// Dispose also removes them. The first holds the one document with a fixed file name plus
        /// the CAD manifest. The second holds the view manifest and every document that is not an
        /// ExportResult5.
        /// </summary>
        private void BuildRevitArchive(CadProgram program, string programValue, string type)
        {
            WriteCadManifest(program, programValue, type);
            ArchivePath = Path.ChangeExtension(Path.Combine(GetRootPath(), Path.GetRandomFileName()), StringResolver.ResolveString(-1736847539));
            var archive = new PackageArchive(ArchivePath, true);
            // Documents must contain a record with this exact file name; Find returns null
            // otherwise, and the next line then throws.
            ElementRecord manifest = Documents.Find(record => record.FileName == StringResolver.ResolveString(-1736847367));
            archive.AddFile(Path.Combine(GetRootPath(), manifest.FileName), manifest.FileName);
            // The CAD manifest is saved on disk under its own name but stored in the archive under
            // the same entry name the non-Revit manifest uses.
            archive.AddFile(Path.Combine(GetRootPath(), StringResolver.ResolveString(-1736847532)), StringResolver.ResolveString(-1736847518));
            archive.Close();
            // Must run after the first archive is closed and before the second is opened: it
            // hashes the document files and writes the view manifest that the second archive packs
            // at the line below.
            WriteViewManifest(program, programValue, type);
            ManifestPath = Path.ChangeExtension(Path.Combine(GetRootPath(), Path.GetRandomFileName()), StringResolver.ResolveString(-1736847709));
            var manifestArchive = new PackageArchive(ManifestPath, true);
            manifestArchive.AddFile(Path.Combine(GetRootPath(), StringResolver.ResolveString(-1736847694)), StringResolver.ResolveString(-1736847518));
            foreach (ElementRecord record in Documents.Where(item => !(item is ExportResult5)))
            {
                manifestArchive.AddFile(Path.Combine(GetRootPath(), record.FileName), record.FileName);
            }
            manifestArchive.Close();
            // Only the file name is kept; the full path stays in ManifestPath.
            ManifestFileName = Path.GetFileName(ManifestPath);
        }

        /// <summary>
        /// The program element is named after the CadProgram value in lower case, and an attribute
        /// with that same lower-case name holds programValue.
        /// </summary>
        private void WriteCadManifest(CadProgram program, string programValue, string type)
        {
            var document = new XDocument(new XDeclaration(StringResolver.ResolveString(-1736847642), StringResolver.ResolveString(-1736847624), StringResolver.ResolveString(-1736847668)));
            var root = new XElement(StringResolver.ResolveString(-1736847539));
            document.Add(root);
            root.SetAttributeValue(StringResolver.ResolveString(-1736847674), ProjectName.Replace('\u001F', ' '));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847844), StringResolver.ResolveString(-1736847634));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847664), ProjectCode);
            var programElement = new XElement(program.ToString().ToLower());
            programElement.SetAttributeValue(StringResolver.ResolveString(-1736864594), type);
            programElement.SetAttributeValue(program.ToString().ToLower(), programValue);
            programElement.SetAttributeValue(StringResolver.ResolveString(-1736847900), Source);
            foreach (XElement element in ExtraElements)
            {
                programElement.Add(element);
            }
            programElement.SetAttributeValue(StringResolver.ResolveString(-1736847745), Unit.Format(StringResolver.ResolveString(-1736847831)));
            root.Add(programElement);
            // Only linked records and the fixed-name document appear here, matching what goes into
            // the first archive plus the linked references.
            foreach (ElementRecord record in Documents.Where(item => item.IsLinked || item.FileName == StringResolver.ResolveString(-1736847367)))
            {
                root.Add(record.CreateCadManifest(Unit));
            }
            document.Save(Path.Combine(GetRootPath(), StringResolver.ResolveString(-1736847532)));
        }

        /// <summary>
        /// Every non-ExportResult5 document must already exist in the working directory, because
        /// each one is opened and hashed so the manifest can carry a hash per file.
        /// </summary>
        private void WriteViewManifest(CadProgram program, string programValue, string type)
        {
            var document = new XDocument(new XDeclaration(StringResolver.ResolveString(-1736847642), StringResolver.ResolveString(-1736847624), StringResolver.ResolveString(-1736847668)));
            var root = new XElement(StringResolver.ResolveString(-1736847873));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847900), ProjectCode);
            Vector3 offset = Origin - FontMetrics.Create(Elevation).Transform(Unit);
            root.SetAttributeValue(StringResolver.ResolveString(-1736851375), offset.Format(StringResolver.ResolveString(-1736847831)));
            root.SetAttributeValue(StringResolver.ResolveString(-1736847810), Elevation.ToString(StringResolver.ResolveString(-1736847859), CultureInfo.InvariantCulture));
            root.SetAttributeValue(StringResolver.ResolveString(-1736867608), Format);
            document.Add(root);
            var project = new XElement(StringResolver.ResolveString(-1736847922));
            project.SetAttributeValue(StringResolver.ResolveString(-1736851679), ProjectName.Replace('\u001F', ' '));
            project.SetAttributeValue(StringResolver.ResolveString(-1736847933), StringResolver.ResolveString(-1736847722));
            project.SetAttributeValue(StringResolver.ResolveString(-1736847900), Source);
            project.SetAttributeValue(StringResolver.ResolveString(-1736847844), StringResolver.ResolveString(-1736847634));
            root.Add(project);
            // The same filter selects the files packed into the second archive in
            // BuildRevitArchive, so every hashed file is also shipped.
            foreach (ElementRecord record in Documents.Where(item => !(item is ExportResult5)))
            {
                using (FileStream stream = File.OpenRead(Path.Combine(GetRootPath(), record.FileName)))
                {
                    string hash = ComputeHash(stream);
                    root.Add(record.CreateViewManifest(hash));
                }
            }
            // Unlike WriteManifest, the levels are grouped under one container element, and that
            // container is left out when the list is null or empty.
            if (Levels != null && Levels.Count > 0)
            {
                var levels = new XElement(StringResolver.ResolveString(-1736847918));
                foreach (ExportRoomInfo level in Levels)
                {
                    var levelElement = new XElement(StringResolver.ResolveString(-1736848089));
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736851858), level.Name.Replace('\u001F', ' '));
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736847900), level.GetLabel());
                    levelElement.SetAttributeValue(StringResolver.ResolveString(-1736847947), (level.GetElevation() - Origin.Y).ToString(CultureInfo.InvariantCulture));
                    levels.Add(levelElement);
                }
                root.Add(levels);
            }
            document.Save(Path.Combine(GetRootPath(), StringResolver.ResolveString(-1736847694)));
        }

        /// <summary>
        /// Hashes the stream from its current position, prefixes that hash with a fixed string and
        /// hashes the combined text again.
        /// </summary>
        private static string ComputeHash(FileStream stream)
        {
            return HashHelper.HashText(StringResolver.ResolveString(-1736848069) + HashHelper.HashStream(stream));
        }

        /// <summary>
        /// Deleting the working directory also removes the Revit-path archives created inside it.
        /// The temporary archive from the non-Revit path is deleted explicitly. Any exception is
        /// swallowed, so if the directory delete fails, the archive delete in the same try block is
        /// skipped as well.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Directory.Delete(GetRootPath(), true);
                if (ArchivePath != null && File.Exists(ArchivePath))
                {
                    File.Delete(ArchivePath);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Holds the upload window and the host application so the window can be configured and placed
    /// over the main window.
    /// </summary>
    private sealed class ExportContext
    {
        public ViewerWindow window;
        public UIApplication UiApplication;
        public Action CloseAction;

        internal ModelUploadJob ShowViewer(Vector3 origin)
        {
            // Copies the shared privacy flag, origin and API client onto the window's job before
            // it is shown, so the job returned below reflects them.
            window.GetJob().IsPrivate = SheetExporter.IsEnabled;
            window.SetOrigin(origin);
            window.SetApiClient(SheetExporter.ApiClient);
            UploadPanel panel = window.Page.Panel;
            // The close delegate is created once and kept in CloseAction; later calls reuse that
            // same delegate instead of building a new one.
            panel.Completed += CloseAction ?? (CloseAction = () => window.Close());
            window.Page.Panel.ResetSelection();
            // The window is positioned at the left and top of the host application's main window
            // extents.
            TimerFactory.GetInstance().Show(window, new int?(UiApplication.ActiveUIDocument.Application.MainWindowExtents.Left), new int?(UiApplication.ActiveUIDocument.Application.MainWindowExtents.Top));
            return window.GetJob();
        }

        /// <summary>
        /// Shows the window at the same position but skips the job and panel setup done in
        /// ShowViewer.
        /// </summary>
        internal ModelUploadJob ShowAtMainWindow()
        {
            TimerFactory.GetInstance().Show(window, new int?(UiApplication.ActiveUIDocument.Application.MainWindowExtents.Left), new int?(UiApplication.ActiveUIDocument.Application.MainWindowExtents.Top));
            return window.GetJob();
        }
    }

    /// <summary>
    /// Predicate state that matches a pair by its key alone; the value is ignored, and AllowedKeys
    /// must be set before use.
    /// </summary>
    private sealed class ViewKeyFilter
    {
        public HashSet<string> AllowedKeys;

        internal bool ContainsKey(KeyValuePair<string, string> pair)
        {
            return AllowedKeys.Contains(pair.Key);
        }
    }

    private sealed class ExportPartBinding
    {
        public CadFileRecord Writer;

        /// <summary>
        /// Linked records always count as Revit exports; every other record follows the writer's
        /// IsRevit flag.
        /// </summary>
        internal bool IsRevitExport(ElementRecord record)
        {
            if (record.IsLinked)
            {
                return true;
            }
            return Writer.IsRevit;
        }
    }

    private sealed class TypeFilter<T>
    {
        public Type TargetType;

        /// <summary>
        /// Matches only strict subtypes or implementers: with TargetType set to View, ViewSheet
        /// returns true while View itself returns false.
        /// </summary>
        internal bool IsTypeMatch(Type type)
        {
            if (type == TargetType)
            {
                return false;
            }
            return TargetType.IsAssignableFrom(type);
        }
    }

    private sealed class ExportEntry
    {
        public ModelUploadJob.ChangeRecord target;

        /// <summary>
        /// Compares the file's ExternalID with the change record's Author field by ordinal string
        /// equality.
        /// </summary>
        internal bool MatchesExternalId(BoxCADFile file)
        {
            return file.ExternalID == target.Author;
        }
    }

    private sealed class ElementFilter2
    {
        public Func<Element, bool> ElementPredicate;

        internal bool Matches(Element element)
        {
            return ElementPredicate(element);
        }
    }

    /// <summary>
    /// Carries everything needed to export one sheet or view to a file at a given path.
    /// </summary>
    private sealed class ExportContext2
    {
        public ViewSheet Sheet;
        public List<Element2> Elements;
        public List<DrawingLoader.LayerInfo> Sections;
        public ExportBounds Bounds;
        public View SourceView;
        public ModelUploadJob Options;
        public ModelUploadJob.ChangeRecord Request;

        internal void ExportSheet(string path)
        {
            // Sheets are exported with the bounds as given and no scale setting; only the view
            // path below applies a scale.
            if (Sheet != null)
            {
                try
                {
                    var options = new ExportOptions2();
                    options.SetBounds(new BoundingBox3
                    {
                        Min = new Point2D2(Bounds.GetExtents().Min.U, Bounds.GetExtents().Min.V),
                        Max = new Point2D2(Bounds.GetExtents().Max.U, Bounds.GetExtents().Max.V)
                    });
                    options.SetAnchor(AnchorMode.Origin);
                    options.SetStyle(ExportStyle.Default);
                    options.SetCropToBounds(true);
                    options.SetFormat(PdfFormatter.GetDefaultFormat());
                    ExportPipeline.Export(Elements, Sections, path, options);
                    return;
                }
                catch (ExportException ex)
                {
                    // The user is shown the view name and the error message, then the exception is
                    // rethrown so the caller still sees the failure.
                    System.Windows.MessageBox.Show(string.Concat(StringResolver.ResolveString(-1736919177), SourceView?.Name, StringResolver.ResolveString(-1736919216), ex.Message, StringResolver.ResolveString(-1736919420)), ex.Title, System.Windows.MessageBoxButton.OK);
                    throw;
                }
            }
            // The scale stays 1 when unscaled views are requested. In that case ResetScale runs
            // before GetExtents is read below, so the bounds passed to the exporter are computed
            // without the view's scale.
            int scale = 1;
            if (Options.Generation.HasFlag(ModelGeneration.UnScaledViews))
            {
                Bounds.ResetScale();
            }
            else
            {
                scale = Bounds.Scale;
            }
            try
            {
                var options = new ExportOptions2();
                options.SetBounds(new BoundingBox3
                {
                    Min = new Point2D2(Bounds.GetExtents().Min.U, Bounds.GetExtents().Min.V),
                    Max = new Point2D2(Bounds.GetExtents().Max.U, Bounds.GetExtents().Max.V)
                });
                options.SetAnchor(AnchorMode.Origin);
                options.SetStyle(ExportStyle.Default);
                options.SetCropToBounds(true);
                options.SetFormat(PdfFormatter.GetDefaultFormat());
                options.SetScale(scale);
                ExportPipeline.Export(Elements, Sections, path, options);
            }
            catch (ExportException ex)
            {
                System.Windows.MessageBox.Show(string.Concat(StringResolver.ResolveString(-1736919177), SourceView?.Name, StringResolver.ResolveString(-1736919216), ex.Message, StringResolver.ResolveString(-1736919420)), ex.Title, System.Windows.MessageBoxButton.OK);
                throw;
            }
        }

        internal bool MatchesRequest(BoxCADFile file)
        {
            return file.ExternalID == Request.Author;
        }
    }

    private sealed class FileNameFilter
    {
        public string ExpectedName;

        /// <summary>
        /// The record name is lower-cased with the current culture but ExpectedName is not, so
        /// ExpectedName must already be lower case: "Model.DWG" matches "model.dwg" but never
        /// "Model.dwg".
        /// </summary>
        internal bool MatchesName(ElementRecord record)
        {
            return record.FileName.ToLower() == ExpectedName;
        }
    }

    private sealed class ChunkUploader : TimedTask
    {
        public ChunkUploader(string name, int minutes) : base(name)
        {
            // Converts minutes to milliseconds, e.g. 5 becomes 300000; the int product overflows
            // for values above 35791 minutes.
            Interval = minutes * 60 * 1000;
        }
    }

    private sealed class ViewContext
    {
        public View TargetView;

        /// <summary>
        /// Viewports are matched to the target view by element Id rather than by reference.
        /// </summary>
        internal bool MatchesView(SheetViewportExporter.ViewportInfo viewport)
        {
            return viewport.Target.Id == TargetView.Id;
        }
    }

    private sealed partial class ExportContext3
    {
        private Document ActiveDocument;
        private bool IsOpen;
        private DocumentContext Context;
    }
}
