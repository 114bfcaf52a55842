/*
 * Builds export packages inside a private work folder. Callers fill the public fields and Items,
 * call Export, read PackagePath, SecondaryPackagePath and PackageFileName, and finally Dispose,
 * which removes the folder. Export picks one of three layouts. Each layout first writes its XML
 * description into the work folder, then zips that XML together with the referenced item files,
 * which must already sit in the work folder under their FilePath. The normal layout yields one
 * archive; the PDF and IFC layouts yield an outer archive plus a second archive holding the item
 * files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Validation.VersionValidation;

/// <summary>
/// Helper class to create the data that will be zipped and published to the folder structure
/// </summary>
internal sealed class ExportPackage : IDisposable
{
    #region Fields
    /// <summary>
    /// Contains the path to a new directory where all data is created
    /// </summary>
    private string _directoryPath;
    /// <summary>
    /// Read by Export: when true, the IFC layout is used even if no item asks for it.
    /// </summary>
    private bool _useLegacyLayout;
    private bool _useCompactXml;
    /// <summary>
    /// The name of the project
    /// </summary>
    public string ProjectTitle;
    /// <summary>
    /// Set only through SetProgramType or SetDefaultProgram and read only when the manifest is
    /// written; it stays null if neither is called.
    /// </summary>
    private string _programName;
    public Vector32 ProjectOrigin;
    public double Angle;
    public Vector32 ProjectOffset;
    /// <summary>
    /// May stay null; every writer that reads it skips annotations in that case.
    /// </summary>
    public List<Annotation> Annotations;
    public int RoomCount;
    public int ElementCount;
    public int PolygonCount;
    public string BoundingVolume;
    public bool IncludeSnapshot;
    /// <summary>
    /// Set by Export to the outer archive; the normal layout puts it in the session temp area, the
    /// other layouts inside WorkDirectory.
    /// </summary>
    public string PackagePath;
    public string SecondaryPackagePath;
    public string GeometrySelection;
    public string Notes;
    public string PackageFileName;
    public UploadSettings2 Project;
    public string Label;
    public string DocumentName;
    public string Caption;
    public string HouseModelName;
    private bool _disposed;
    /// <summary>
    /// Order matters: Export looks only at the first item flagged UseFileNameOnly to choose the
    /// layout.
    /// </summary>
    public List<FileReference2> Items = new List<FileReference2>();
    /// <summary>
    /// Written unchanged into the manifest root by GenerateManifest; callers may overwrite it
    /// before Export.
    /// </summary>
    public string ExportStamp = StringTable.kjf(1874088679);
    /// <summary>
    /// Appended under the program element by each XML generator, ahead of the offset attribute.
    /// </summary>
    public List<XElement> ExtraElements = new List<XElement>();
    #endregion
    #region Constructors
    public ExportPackage(string directory)
    {
        // Throws if the path already exists as a file or folder, so two packages cannot share a
        // work folder.
        CreateFolder(directory);
    }

    /// <summary>
    /// Reserves a temporary name and replaces the file with a folder of the same name.
    /// </summary>
    public ExportPackage()
    {
        // The temp name is reserved as a file and must be deleted first, because CreateFolder
        // throws when a file already exists at the path.
        string folderToGenerate = SessionFolders.CreateTempFile();
        File.Delete(folderToGenerate);
        CreateFolder(folderToGenerate);
    }

    /// <summary>
    /// Get the path to the folder where the generated files are placed.
    /// </summary>
    public string WorkDirectory
    {
        get => _directoryPath;
        private set => _directoryPath = value;
    }

    public bool GetUseLegacyLayout() => _useLegacyLayout;
    public void SetUseLegacyLayout(bool value) => _useLegacyLayout = value;
    public bool GetUseCompactXml() => _useCompactXml;
    public void SetUseCompactXml(bool value) => _useCompactXml = value;

    public string GetProgramName() => _programName;
    private void SetProgramName(string name) => _programName = name;
    /// <summary>
    /// Creates a new work folder
    /// </summary>
    /// <param name="path">path to the folder</param>
    /// <exception cref="Exception">if a file or a folder with the given path already exists, an exception is thrown</exception>
    private void CreateFolder(string path)
    {
        // A file and a folder at the path are rejected with different messages; only a free path
        // gets created.
        if (File.Exists(path))
            throw new Exception(StringTable.kjf(1874088605));
        else if (Directory.Exists(path))
            throw new Exception(StringTable.kjf(1874088625));

        Directory.CreateDirectory(path);
        WorkDirectory = path;
    }
    #endregion

    #region Methods
    public void Export(CADVersion cadVersion, string currentFullName)
    {
        // Find returns the first match or null; a null result falls through both type checks to
        // the normal layout.
        var heightOverGroundReferenceModel = Items.Find(ft => ft.UseFileNameOnly);
        if (heightOverGroundReferenceModel is NamedXmlElement)
        {
            ArchivePdf(cadVersion, currentFullName);
            return;
        }
        // Either the item type or the legacy flag selects the IFC layout; the PDF check above wins
        // over the legacy flag.
        if (heightOverGroundReferenceModel is XmlElementWriter || GetUseLegacyLayout())
        {
            ArchiveIFC(cadVersion, currentFullName);
            return;
        }
        ArchiveNormalData(cadVersion, currentFullName);
    }

    private void ArchiveNormalData(CADVersion cadVersion, string currentFullName)
    {
        GenerateXMLHTML(cadVersion, currentFullName);
        // The reserved temp file is deleted so the zip writer starts from a fresh path; this file
        // lies outside WorkDirectory, which is why Dispose deletes it separately.
        PackagePath = SessionFolders.CreateTempFile();
        File.Delete(PackagePath);
        // Create a new empty zip
        var zip = new ZipArchiveWriter2(PackagePath, true);

        // Items flagged UseFileNameOnly are only described in the XML, not packed.
        var geometryfiles = Items.Where(ft => !ft.UseFileNameOnly);
        foreach (var fileType in geometryfiles)
        {
            var filename = fileType.FilePath;
            // True only in a facility project when the item's exact runtime type is
            // ElementPlacement; subclasses do not count.
            bool isIfcModel = StoreProvider.IsFacilityProject() && fileType.GetType() != typeof(ProjectedCurve) && fileType.GetType() == typeof(ElementPlacement);
            bool isPurePdfStateButNotIfc = ConfigCache.GetInt(PluginConfigKey.PurePdfState) == 2 && !isIfcModel;
            // With the config value at 2, files of this one extension are left out unless they are
            // such an IFC model; any other config value keeps every file.
            if (
                Path.GetExtension(filename) == StringTable.kjf(1874089276)
                && isPurePdfStateButNotIfc
            )
            {
                continue;
            }
            // Each file is stored under its relative FilePath as the entry name, so folders in
            // FilePath become folders in the archive.
            zip.AddFile(Path.Combine(WorkDirectory, filename), filename);
        }
        
        // Adds the XML written by GenerateXMLHTML at the start of this method; it must exist on
        // disk by now.
        zip.AddFile(Path.Combine(WorkDirectory, StringTable.kjf(1874088512)), StringTable.kjf(1874088512));
        zip.Close();
    }

    private void ArchivePdf(CADVersion cadVersion, string currentFullName)
    {
        GeneratePdfModelXml(cadVersion, currentFullName);
        // Both archives of this layout are created inside WorkDirectory, so they disappear when
        // the package is disposed.
        PackagePath = Path.ChangeExtension(Path.Combine(WorkDirectory, Path.GetRandomFileName()), StringTable.kjf(1874088557));
        var zip = new ZipArchiveWriter2(PackagePath, true);
        // Find returns null if no item has this path, and the file is then left out, as in the
        // legacy path.
        var fileType = Items.Find(ft => ft.FilePath == StringTable.kjf(1874088697));
        if (fileType != null)
        {
            zip.AddFile(Path.Combine(WorkDirectory, fileType.FilePath), fileType.FilePath);
        }
        zip.AddFile(Path.Combine(WorkDirectory, StringTable.kjf(1874088512)), StringTable.kjf(1874088512));
        // The inner archive takes every item except FixedLabelProvider ones, including the main
        // file already added to the outer archive.
        var pdfPath = Path.ChangeExtension(Path.Combine(WorkDirectory, Path.GetRandomFileName()), StringTable.kjf(1874088547));
        var pdfZip = new ZipArchiveWriter2(pdfPath, true); 
        
        foreach (var filetype in Items.Where(file => !(file is FixedLabelProvider)))
        {
            pdfZip.AddFile(Path.Combine(WorkDirectory, filetype.FilePath), filetype.FilePath);
        }
        pdfZip.Close();
        // The published file name points at the inner file zip, not at PackagePath. The room,
        // element and polygon counts are cleared for this layout.
        PackageFileName = Path.GetFileName(pdfPath);
        RoomCount = 0;
        ElementCount = 0;
        PolygonCount = 0;
        zip.Close();
    }

    private void ArchiveIFC(CADVersion cadVersion, string currentFullName)
    {
        GenerateModelXml(cadVersion, currentFullName);
        // The outer archive holds only the main file, if present, and the legacy model XML.
        PackagePath = Path.ChangeExtension(Path.Combine(WorkDirectory, Path.GetRandomFileName()), StringTable.kjf(1874088557));
        var zip = new ZipArchiveWriter2(PackagePath, true);
        var mainItem = Items.Find(ft => ft.FilePath == StringTable.kjf(1874088697));
        if (mainItem != null)
        {
            zip.AddFile(Path.Combine(WorkDirectory, mainItem.FilePath), mainItem.FilePath);
        }
        // The legacy XML is saved under its own file name but stored under the same entry name the
        // other layouts use for their model XML.
        zip.AddFile(Path.Combine(WorkDirectory, StringTable.kjf(1874088470)), StringTable.kjf(1874088512));
        zip.Close();

        // Reads every packed item file to checksum it, so all item files must exist before this
        // call.
        GenerateManifest();
        SecondaryPackagePath = Path.ChangeExtension(Path.Combine(WorkDirectory, Path.GetRandomFileName()), StringTable.kjf(1874088511));
        var secondaryZip = new ZipArchiveWriter2(SecondaryPackagePath, true);
        // The manifest is likewise stored under the common model entry name, so each archive has
        // exactly one such entry.
        secondaryZip.AddFile(Path.Combine(WorkDirectory, StringTable.kjf(1874088496)), StringTable.kjf(1874088512));
        foreach (var item in Items.Where(file => !(file is FixedLabelProvider)))
        {
            secondaryZip.AddFile(Path.Combine(WorkDirectory, item.FilePath), item.FilePath);
        }
        secondaryZip.Close();
        // As in the PDF layout, the published name refers to the second archive.
        PackageFileName = Path.GetFileName(SecondaryPackagePath);
    }

    /// <summary>
    /// Only ArchiCad gets its own string; every other program gets the default, which is also the
    /// constant the PDF and IFC writers store for this attribute.
    /// </summary>
    private static string GetMajorVersionEngine(BimSoftware type)
    {
        switch (type)
        {
            case BimSoftware.ArchiCad: 
                return StringTable.kjf(1874084253);
            default:       
                return StringTable.kjf(1874088404);
        }
    }

    /// <summary>
    /// Assembles the model XML and stores it in the work folder
    /// </summary>
    /// <param name="cadVersion"></param>
    /// <param name="currentDocTitle"></param>
    private void GenerateXMLHTML(CADVersion cadVersion, string currentDocTitle)
    {
        // Shared by all three writers: version, encoding and standalone values for the XML
        // declaration.
        XDeclaration declaration = new XDeclaration(StringTable.kjf(1874088396), StringTable.kjf(1874088386), StringTable.kjf(1874088438));
        var doc = new XDocument(declaration);

        var model = new XElement(StringTable.kjf(1874088557));
        doc.Add(model);
        // Unit separator characters become spaces; ProjectTitle must be non-null before Export or
        // Replace throws.
        model.SetAttributeValue(StringTable.kjf(1874088428), ProjectTitle.Replace('\u001f', ' '));
        model.SetAttributeValue(StringTable.kjf(1874088346), HouseModelName);

        // The origin has the offset, rotated about the Y axis by Angle, taken off; the manifest
        // computes the same value, so both must change together.
        Vector32 correctedOrigin = ProjectOrigin - Matrix4x4.CreateRotationY(Angle).TransformPoint(ProjectOffset);

        model.SetAttributeValue(StringTable.kjf(1874088733), correctedOrigin.Format(StringTable.kjf(1874088337)));
        // Invariant culture keeps a dot as decimal separator whatever the user's locale.
        model.SetAttributeValue(StringTable.kjf(1874088324), Angle.ToString(StringTable.kjf(1874088373), CultureInfo.InvariantCulture));

        string majorVersion = GetMajorVersionEngine(cadVersion.ProgramType);
        model.SetAttributeValue(StringTable.kjf(1874088358), majorVersion);
        
        // The element name is the enum member name in lower case, e.g. BimSoftware.ArchiCad gives
        // archicad; an attribute of the same name carries the major version.
        XElement revit = new XElement(cadVersion.ProgramType.ToString().ToLower());
        revit.SetAttributeValue(StringTable.kjf(1874132704), currentDocTitle);
        revit.SetAttributeValue(cadVersion.ProgramType.ToString().ToLower(), cadVersion.MajorVersion);

        if (!string.IsNullOrWhiteSpace(cadVersion.BuildVersion))
            revit.SetAttributeValue(StringTable.kjf(1874088278), cadVersion.BuildVersion);

        if (!string.IsNullOrWhiteSpace(cadVersion.Language))
            revit.SetAttributeValue(StringTable.kjf(1874088259), cadVersion.Language);

        foreach (XElement xElement in ExtraElements)
        {
            revit.Add(xElement);
        }
        revit.SetAttributeValue(StringTable.kjf(1874088308), ProjectOffset.Format(StringTable.kjf(1874088337)));

        model.Add(revit);
        // Each annotation becomes its own element directly under the model root, not inside a
        // group.
        if (Annotations != null) 
        {
            foreach (var annotation in Annotations)
            {
                XElement markers = new XElement(StringTable.kjf(1874088215));
                model.Add(markers);
                markers.SetAttributeValue(StringTable.kjf(1874118021), annotation.GetName().Replace('\u001f', ' '));
                // bool.ToString writes True or False with a capital letter, unlike attribute
                // values passed as bool, which are written in lower case.
                markers.SetAttributeValue(StringTable.kjf(1874088203), annotation.HasThreeD().ToString());
                markers.SetAttributeValue(StringTable.kjf(1874088942), annotation.GetExternalId());
                // The elevation is relative to the origin height: elevation 12.5 with
                // ProjectOrigin.Y 2.5 is written as 10.
                markers.SetAttributeValue(StringTable.kjf(1874088255), (annotation.GetElevation() - ProjectOrigin.Y).ToString(CultureInfo.InvariantCulture));
            }
        }
        
        // Every item is described here, including those flagged UseFileNameOnly that are not
        // packed.
        foreach (FileReference2 fileType in Items)
        {
            model.Add(fileType.ToXml(ProjectOffset));
        }
        doc.Save(Path.Combine(WorkDirectory, StringTable.kjf(1874088512)));
    }

    private void GeneratePdfModelXml(CADVersion cadVersion, string currentDocTitle)
    {
        XDeclaration declaration = new XDeclaration(StringTable.kjf(1874088396), StringTable.kjf(1874088386), StringTable.kjf(1874088438));
        var doc = new XDocument(declaration);
        var model = new XElement(StringTable.kjf(1874088557));
        doc.Add(model);

        model.SetAttributeValue(StringTable.kjf(1874088428), ProjectTitle.Replace('\u001f', ' '));
        model.SetAttributeValue(StringTable.kjf(1874088346), HouseModelName);
        // The PDF layout writes a fixed zero origin and a fixed angle string instead of the
        // computed values.
        model.SetAttributeValue(StringTable.kjf(1874088733), Vector32.Zero());
        model.SetAttributeValue(StringTable.kjf(1874088324), StringTable.kjf(1874084245));
        model.SetAttributeValue(StringTable.kjf(1874088358), StringTable.kjf(1874088404));
        // Passed as bool, so it is written as true or false in lower case.
        model.SetAttributeValue(StringTable.kjf(1874088239), IncludeSnapshot);

        XElement revit = new XElement(cadVersion.ProgramType.ToString().ToLower());

        revit.SetAttributeValue(StringTable.kjf(1874132704), currentDocTitle);
        revit.SetAttributeValue(cadVersion.ProgramType.ToString().ToLower(), cadVersion.MajorVersion);

        if (!string.IsNullOrWhiteSpace(cadVersion.BuildVersion))
            revit.SetAttributeValue(StringTable.kjf(1874088278), cadVersion.BuildVersion);

        if (!string.IsNullOrWhiteSpace(cadVersion.Language))
            revit.SetAttributeValue(StringTable.kjf(1874088259), cadVersion.Language);

        foreach (XElement xElement in ExtraElements)
        {
            revit.Add(xElement);
        }

        revit.SetAttributeValue(StringTable.kjf(1874088308), ProjectOffset.Format(StringTable.kjf(1874088337)));
        model.Add(revit);

        foreach (FileReference2 fileType in Items)
        {
            model.Add(fileType.ToXml(ProjectOffset));
        }
        doc.Save(Path.Combine(WorkDirectory, StringTable.kjf(1874088512)));
    }
    /// <summary>
    /// Creates the Model xml file.
    /// </summary>
    /// <param name="cadVersion"></param>
    /// <param name="currentDocTitle"></param>
    private void GenerateModelXml(CADVersion cadVersion, string currentDocTitle)
    {
        XDeclaration declaration = new XDeclaration(StringTable.kjf(1874088396), StringTable.kjf(1874088386), StringTable.kjf(1874088438));
        var doc = new XDocument(declaration);

        var model = new XElement(StringTable.kjf(1874088557));
        doc.Add(model);
        model.SetAttributeValue(StringTable.kjf(1874088428), ProjectTitle.Replace('\u001f', ' '));
        model.SetAttributeValue(StringTable.kjf(1874088358), StringTable.kjf(1874088404));
        model.SetAttributeValue(StringTable.kjf(1874088346), HouseModelName);

        XElement revit = new XElement(cadVersion.ProgramType.ToString().ToLower());
        revit.SetAttributeValue(StringTable.kjf(1874132704), currentDocTitle);
        revit.SetAttributeValue(cadVersion.ProgramType.ToString().ToLower(), cadVersion.MajorVersion);
        revit.SetAttributeValue(StringTable.kjf(1874088152), DocumentName);

        if (!string.IsNullOrWhiteSpace(cadVersion.BuildVersion))
            revit.SetAttributeValue(StringTable.kjf(1874088278), cadVersion.BuildVersion);

        if (!string.IsNullOrWhiteSpace(cadVersion.Language))
            revit.SetAttributeValue(StringTable.kjf(1874088259), cadVersion.Language);

        foreach (System.Xml.Linq.XElement xElement in ExtraElements)
        {
            revit.Add(xElement);
        }

        revit.SetAttributeValue(StringTable.kjf(1874088308), ProjectOffset.Format(StringTable.kjf(1874088337)));
        model.Add(revit);

        // Only the items flagged UseFileNameOnly and the main file are described, using their
        // legacy form.
        var mainItems = Items.Where(item => item.UseFileNameOnly || item.FilePath == StringTable.kjf(1874088697));
        foreach (FileReference2 item in mainItems)
        {
            model.Add(item.ToLegacyXml(ProjectOffset));
        }
        // Saved under a separate file name so it cannot overwrite the normal model XML; ArchiveIFC
        // renames it inside the archive.
        doc.Save(Path.Combine(WorkDirectory, StringTable.kjf(1874088470)));
    }

    private void GenerateManifest()
    {
        XDeclaration declaration = new XDeclaration(StringTable.kjf(1874088396), StringTable.kjf(1874088386), StringTable.kjf(1874088438));
        var doc = new XDocument(declaration);

        var root = new XElement(StringTable.kjf(1874088141));
        root.SetAttributeValue(StringTable.kjf(1874088152), HouseModelName);

        Vector32 correctedOrigin = ProjectOrigin - Matrix4x4.CreateRotationY(Angle).TransformPoint(ProjectOffset);

        root.SetAttributeValue(StringTable.kjf(1874088733), correctedOrigin.Format(StringTable.kjf(1874088337)));
        root.SetAttributeValue(StringTable.kjf(1874088324), Angle.ToString(StringTable.kjf(1874088373), CultureInfo.InvariantCulture));
        // ExportStamp is written as set; the default comes from the string table.
        root.SetAttributeValue(StringTable.kjf(1874100854), ExportStamp);
        doc.Add(root);

        var project = new XElement(StringTable.kjf(1874088190));
        project.SetAttributeValue(StringTable.kjf(1874117617), ProjectTitle.Replace('\u001f', ' '));
        project.SetAttributeValue(StringTable.kjf(1874088177), GetProgramName());
        project.SetAttributeValue(StringTable.kjf(1874088152), DocumentName);
        project.SetAttributeValue(StringTable.kjf(1874088358), StringTable.kjf(1874088404));
        root.Add(project);

        // File.OpenRead throws if an item file is missing, which aborts the whole export.
        foreach (FileReference2 item in Items.Where(file => !(file is FixedLabelProvider)))
        {
            using (FileStream stream = File.OpenRead(Path.Combine(WorkDirectory, item.FilePath)))
            {
                string checksum = ComputeChecksum(stream);
                root.Add(item.ToXmlWithAttribute(checksum));
            }
        }

        // Unlike the model XML, annotations are grouped under one element, and an empty list
        // writes no group at all.
        if (Annotations != null && Annotations.Count > 0)
        {
            var markers = new XElement(StringTable.kjf(1874088162));
            foreach (var annotation in Annotations)
            {
                var marker = new XElement(StringTable.kjf(1874088085));
                marker.SetAttributeValue(StringTable.kjf(1874118021), annotation.GetName().Replace('\u001f', ' '));
                marker.SetAttributeValue(StringTable.kjf(1874088152), annotation.GetExternalId());
                marker.SetAttributeValue(StringTable.kjf(1874088255), (annotation.GetElevation() - ProjectOrigin.Y).ToString(CultureInfo.InvariantCulture));
                markers.Add(marker);
            }
            root.Add(markers);
        }
        doc.Save(Path.Combine(WorkDirectory, StringTable.kjf(1874088496)));
    }

    /// <summary>
    /// The MD5 of the file content, as Base64, gets a fixed prefix and is then passed through
    /// Hashing.ComputeUrlSafeHash; the stream is read from its current position, which is the start
    /// for a freshly opened file.
    /// </summary>
    private static string ComputeChecksum(FileStream stream)
    {
        string prefix = StringTable.kjf(1874088073);
        return Hashing.ComputeUrlSafeHash(prefix + Hashing.ComputeMd5Base64(stream));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs its cleanup at most once; _disposed is set even when deletion fails, so a later call
    /// does not retry.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (_disposed)
            return;
        try
        {
            // Deleting the folder recursively also removes the PDF and IFC archives, so callers
            // must copy or upload them before disposing.
            if (Directory.Exists(WorkDirectory))
                Directory.Delete(WorkDirectory, true);
            if (PackagePath != null && File.Exists(PackagePath))
                File.Delete(PackagePath);
        }
        catch (Exception)
        {
        }
        // Errors while deleting are swallowed so Dispose never throws.
        _disposed = true;
    }

    /// <summary>
    /// Stores the enum member name; this or SetDefaultProgram must run before Export for the
    /// manifest to carry a program name.
    /// </summary>
    public void SetProgramType(BimSoftware type)
    {
        SetProgramName(type.ToString());
    }

    public void SetDefaultProgram()
    {
        SetProgramName(StringTable.kjf(1874088114));
    }
    #endregion
}
