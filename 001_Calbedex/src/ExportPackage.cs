/*
 * Builds upload packages from a set of exported files kept in a private work directory. Export
 * picks one of three routes from the first embedded file and the flag. Each route first writes an
 * XML job descriptor into the work directory, then zips that descriptor with the exported files
 * into one or two archives whose paths are left in public fields. The descriptors read public
 * fields such as Title, Origin, Rotation, Offset, Layers, Identifier and ProjectId directly, so
 * these are set before Export. Dispose removes the work directory and the main archive, so the
 * archives must be used before disposing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Globalization;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;

internal sealed class ExportPackage : IDisposable
{
    /// <summary>
    /// Sends Export down the UniUpdate route whenever the first embedded file is not a
    /// LabelledElement, even if it is not an ElementWithAttributes either.
    /// </summary>
    private bool isFlagged;
    private bool isHidden;
    public string Title;
    /// <summary>
    /// Written as an attribute of the model element in the image-folder descriptor. It stays null
    /// until SetProgram or SetDefaultName runs, and a null value leaves that attribute out.
    /// </summary>
    private string format;
    public Vector3 Origin;
    public double Rotation;
    public Vector3 Offset;
    /// <summary>
    /// May be null. Each entry becomes one element whose elevation is stored relative to Origin.Y.
    /// </summary>
    public List<LevelUserEntry> Layers;
    public int PageIndex;
    public int PageCount;
    public int SheetCount;
    public string BoundingVolume;
    public bool IsEnabled;
    /// <summary>
    /// Set by every Export route. In the Calbedex route it lies outside WorkDirectory, which is why
    /// Cleanup deletes it separately.
    /// </summary>
    public string MainArchivePath;
    /// <summary>
    /// Set only by the UniUpdate route.
    /// </summary>
    public string SecondaryArchivePath;
    public string GeometrySelection;
    public string Summary;
    /// <summary>
    /// Holds only the file name, without folder, of the second archive built by the incremental or
    /// UniUpdate route; the Calbedex route leaves it unchanged.
    /// </summary>
    public string ArchiveFileName;
    public ExportOptions2 Options;
    public string Description;
    public string ProjectId;
    public string Author;
    public string Identifier;
    private bool disposedValue;
    /// <summary>
    /// Paths are relative to WorkDirectory. The first entry with IsEmbedded decides the Export
    /// route, and ElementNode entries are kept out of the second archives.
    /// </summary>
    public List<ExportedFile> Files = new List<ExportedFile>();
    public string Signature = StringResolver.Resolve(539620312);
    /// <summary>
    /// Appended as children of the cad element in every job descriptor. LINQ to XML clones an
    /// element that already has a parent, so a repeated Export copies these rather than moving them
    /// out of the earlier document.
    /// </summary>
    public List<XElement> ExtraElements = new List<XElement>();

    /// <summary>
    /// Uses baseFolder itself as the work directory, so it must not exist yet as a file or a
    /// folder.
    /// </summary>
    public ExportPackage(string baseFolder)
    {
        this.InitWorkDirectory(baseFolder);
    }

    public ExportPackage()
    {
        // The temp file only reserves a unique name. It is deleted so InitWorkDirectory can create
        // a directory at that path instead of throwing.
        string tempPath = TempFiles.CreateTempFile();
        System.IO.File.Delete(tempPath);
        this.InitWorkDirectory(tempPath);
    }

    public string WorkDirectory { get; private set; }

    public bool IsFlagged() => this.isFlagged;

    public void SetFlagged(bool value) => this.isFlagged = value;

    public bool IsHidden() => this.isHidden;

    public void SetHidden(bool value) => this.isHidden = value;

    public string GetFormat() => this.format;

    private void SetFormat(string val) => this.format = val;

    /// <summary>
    /// Refuses any existing path, so the package gets a new directory that Cleanup can delete
    /// recursively.
    /// </summary>
    private void InitWorkDirectory(string path)
    {
        if (File.Exists(path))
            throw new Exception(StringResolver.Resolve(539620302));
        if (Directory.Exists(path))
            throw new Exception(StringResolver.Resolve(539620130));
        Directory.CreateDirectory(path);
        this.WorkDirectory = path;
    }

    public void Export(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        // Find returns null when no file is embedded, and null matches neither type test. For
        // example, with no embedded file and the flag false, the Calbedex route runs.
        var rootFile = this.Files.Find(f => f.IsEmbedded);
        if (rootFile is LabelledElement)
            PrepareIncrementalUploadInput(cadProgram, dwgpath, cadVersion, jobProps);
        else if (rootFile is ElementWithAttributes || IsFlagged())
            PrepareUniUpdateUploadInput(cadProgram, dwgpath, cadVersion, jobProps);
        else PrepareCalbedexUploadInput(cadProgram, dwgpath, cadVersion, jobProps);
    }

    private void PrepareCalbedexUploadInput(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        PrepareCalbedexJobXML(cadProgram, dwgpath, cadVersion, jobProps);
        // The reserved temp name is deleted first so the archive writer creates the archive at a
        // new path outside WorkDirectory.
        this.MainArchivePath = TempFiles.CreateTempFile();
        File.Delete(this.MainArchivePath);
        ZipArchiveWriter zipArc = new ZipArchiveWriter(this.MainArchivePath, true);

        // Embedded files are described in the descriptor but never added as archive entries.
        foreach (ExportedFile file in this.Files.Where(f => !f.IsEmbedded))
        {
            string fileName = file.FilePath;
            // Holds only for a site project whose file type is exactly DrawingElement; subclasses
            // do not match because the types are compared directly.
            bool isPdfOnly = SessionManager.IsSiteProject() && file.GetType() != typeof(Panel) && file.GetType() == typeof(DrawingElement);
            // For example, with PurePdfState 2 and a file that is not isPdfOnly, a file whose
            // extension equals the resolved one is left out. Any other config value keeps every
            // file. The extension comparison is case-sensitive.
            bool skipImages = PluginConfigCache.GetInt(PluginConfigKey.PurePdfState) == 2 && !isPdfOnly;
            if (!(Path.GetExtension(fileName) == StringResolver.Resolve(539622815) && skipImages))
                zipArc.AddFileEntry(Path.Combine(this.WorkDirectory, fileName), fileName);
        }
        // The descriptor is added last, after PrepareCalbedexJobXML has written it into the work
        // directory.
        zipArc.AddFileEntry(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620209)), StringResolver.Resolve(539620209));
        zipArc.Close();
    }

    private void PrepareIncrementalUploadInput(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        // The descriptor must be saved first, because it is read back from WorkDirectory when
        // added to the archive below.
        PrepareIncrementalJobXML(cadProgram, dwgpath, cadVersion, jobProps);

        // Unlike the Calbedex route, this archive is created inside WorkDirectory under a random
        // name, so deleting the work directory removes it too.
        this.MainArchivePath = Path.ChangeExtension(Path.Combine(this.WorkDirectory, Path.GetRandomFileName()), StringResolver.Resolve(539620190));
        ZipArchiveWriter zipArc = new ZipArchiveWriter(this.MainArchivePath, true);

        // Only the file whose relative path equals the resolved name goes into the main archive,
        // and it is skipped without error when absent.
        ExportedFile planFile = this.Files.Find(f => f.FilePath == StringResolver.Resolve(539620330));
        if (planFile != null)
            zipArc.AddFileEntry(Path.Combine(this.WorkDirectory, planFile.FilePath), planFile.FilePath);
        zipArc.AddFileEntry(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620209)), StringResolver.Resolve(539620209));

        // The full path of this archive stays local and only its file name is exposed through
        // ArchiveFileName. Because it lives in WorkDirectory, Cleanup removes it with the folder.
        string placementPath = Path.ChangeExtension(Path.Combine(this.WorkDirectory, Path.GetRandomFileName()), StringResolver.Resolve(539620180));
        var placementZipArc = new ZipArchiveWriter(placementPath, true);

        foreach (ExportedFile file in this.Files.Where(f => !(f is ElementNode)))
        {
            placementZipArc.AddFileEntry(Path.Combine(this.WorkDirectory, file.FilePath), file.FilePath);
        }
        placementZipArc.Close();

        this.ArchiveFileName = Path.GetFileName(placementPath);

        // These counters are zeroed only on this route; the other routes keep whatever values the
        // caller set.
        this.SheetCount = 0;
        this.PageIndex = 0;
        this.PageCount = 0;

        zipArc.Close();
    }

    private void PrepareUniUpdateUploadInput(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        PrepareUniUpdateJobXML(cadProgram, dwgpath, cadVersion, jobProps);

        this.MainArchivePath = Path.ChangeExtension(Path.Combine(this.WorkDirectory, Path.GetRandomFileName()), StringResolver.Resolve(539620190));
        ZipArchiveWriter zipArc = new ZipArchiveWriter(this.MainArchivePath, true);

        ExportedFile planFile = this.Files.Find(f => f.FilePath == StringResolver.Resolve(539620330));
        if (planFile != null)
            zipArc.AddFileEntry(Path.Combine(this.WorkDirectory, planFile.FilePath), planFile.FilePath);
        // The descriptor is saved on disk under its own name but stored under the same entry name
        // the other routes use, so each main archive carries its descriptor under one entry name.
        zipArc.AddFileEntry(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620167)), StringResolver.Resolve(539620209));
        zipArc.Close();

        // Built after the main archive is closed. It hashes the exported files, which must already
        // exist in WorkDirectory.
        PrepareImageFolderXML();

        this.SecondaryArchivePath = Path.ChangeExtension(Path.Combine(this.WorkDirectory, Path.GetRandomFileName()), StringResolver.Resolve(539620016));

        ZipArchiveWriter imageZipArc = new ZipArchiveWriter(this.SecondaryArchivePath, true);
        // The image-folder descriptor goes in under that same entry name, ahead of the files.
        imageZipArc.AddFileEntry(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620001)), StringResolver.Resolve(539620209));
        foreach (ExportedFile file in this.Files.Where(f => !(f is ElementNode)))
        {
            imageZipArc.AddFileEntry(Path.Combine(this.WorkDirectory, file.FilePath), file.FilePath);
        }
        imageZipArc.Close();

        // Here ArchiveFileName names the second archive, whose full path is in
        // SecondaryArchivePath.
        this.ArchiveFileName = Path.GetFileName(this.SecondaryArchivePath);
    }

    private static string GetCadName(CadProgram cadProgram)
    {
        // ArchiCad maps to one name. Every other program maps to the name that the incremental and
        // UniUpdate descriptors write as a fixed value.
        return cadProgram == CadProgram.ArchiCad ? StringResolver.Resolve(539619973) : StringResolver.Resolve(539620093);
    }

    private void PrepareCalbedexJobXML(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        // Prepare document
        XDocument file_XML = new XDocument(
                        new XDeclaration(StringResolver.Resolve(539620085), StringResolver.Resolve(539620075), StringResolver.Resolve(539620063)));
        XElement data = new XElement(StringResolver.Resolve(539620190));
        file_XML.Add(data);
        // Control character 31 is not allowed in XML 1.0, so it is replaced with a space before
        // writing. Title must not be null here.
        data.SetAttributeValue(StringResolver.Resolve(539620053), Title.Replace((char)31, ' '));
        data.SetAttributeValue(StringResolver.Resolve(539620035), this.Identifier);
        // The position is Origin minus Offset transformed by the matrix that CreateRotationY
        // builds from Rotation. The image-folder descriptor computes it the same way, so both
        // agree.
        data.SetAttributeValue(StringResolver.Resolve(539622466), (Origin - global::Identifier.CreateRotationY(Rotation).TransformPoint(Offset)).ToString2(StringResolver.Resolve(539619898)));
        // Invariant culture keeps the decimal separator a period on any machine locale.
        data.SetAttributeValue(StringResolver.Resolve(539619885), Rotation.ToString(StringResolver.Resolve(539619870), CultureInfo.InvariantCulture));

        string cadName = GetCadName(cadProgram);
        data.SetAttributeValue(StringResolver.Resolve(539619855), cadName);

        // The element name and one attribute name both come from the lowercased enum name; for
        // example, ArchiCad yields archicad.
        XElement cad = new XElement(cadProgram.ToString().ToLower());
        cad.SetAttributeValue(StringResolver.Resolve(539603133), cadVersion);
        cad.SetAttributeValue(cadProgram.ToString().ToLower(), dwgpath);

        // Written only when jobProps has non-whitespace content, so a null or blank value leaves
        // the attribute out.
        if (!string.IsNullOrWhiteSpace(jobProps))
            cad.SetAttributeValue(StringResolver.Resolve(539619967), jobProps);

        foreach (XElement xmlAttributeElement in this.ExtraElements)
            cad.Add(xmlAttributeElement);

        cad.SetAttributeValue(StringResolver.Resolve(539619948), Offset.ToString2(StringResolver.Resolve(539619898)));
        data.Add(cad);

        // Add all levels
        if (Layers != null)
        {
            foreach (var level in Layers)
            {
                var eClass = new XElement(StringResolver.Resolve(539619919));
                data.Add(eClass);

                eClass.SetAttributeValue(StringResolver.Resolve(539591293), level.Name.Replace((char)31, ' '));
                eClass.SetAttributeValue(StringResolver.Resolve(539619907), level.GetIsActive().ToString());
                eClass.SetAttributeValue(StringResolver.Resolve(539619767), level.GetCode());
                // Elevation is stored relative to Origin.Y; for example, a level at 12.5 with
                // Origin.Y at 2.5 is written as 10.
                eClass.SetAttributeValue(StringResolver.Resolve(539619750), (level.GetElevation() - Origin.Y).ToString(CultureInfo.InvariantCulture));
            }
        }

        // Every file is described here, including embedded ones and those the archive step leaves
        // out.
        foreach (ExportedFile file in this.Files)
            data.Add(file.ToPdfXml(Offset));

        // Saved under the name that PrepareCalbedexUploadInput and PrepareIncrementalUploadInput
        // read back from WorkDirectory.
        file_XML.Save(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620209)));
    }

    private void PrepareIncrementalJobXML(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        XDocument file_XML = new XDocument(
            new XDeclaration(StringResolver.Resolve(539620085), StringResolver.Resolve(539620075), StringResolver.Resolve(539620063)));
        XElement data = new XElement(StringResolver.Resolve(539620190));
        file_XML.Add(data);
        data.SetAttributeValue(StringResolver.Resolve(539620053), Title.Replace((char)31, ' '));
        data.SetAttributeValue(StringResolver.Resolve(539620035), this.Identifier);
        // This descriptor writes fixed position, rotation and CAD-name values instead of the
        // package geometry, adds IsEnabled, and has no level elements.
        data.SetAttributeValue(StringResolver.Resolve(539622466), Vector3.Zero());
        data.SetAttributeValue(StringResolver.Resolve(539619885), StringResolver.Resolve(539619734));
        data.SetAttributeValue(StringResolver.Resolve(539619855), StringResolver.Resolve(539620093));
        data.SetAttributeValue(StringResolver.Resolve(539619726), this.IsEnabled);

        // Get CAD information
        XElement cad = new XElement(cadProgram.ToString().ToLower());
        cad.SetAttributeValue(StringResolver.Resolve(539603133), cadVersion);
        cad.SetAttributeValue(cadProgram.ToString().ToLower(), dwgpath);
        if (!string.IsNullOrWhiteSpace(jobProps))
            cad.SetAttributeValue(StringResolver.Resolve(539619967), jobProps);
        foreach (var element in this.ExtraElements)
            cad.Add(element);

        cad.SetAttributeValue(StringResolver.Resolve(539619948), Offset.ToString2(StringResolver.Resolve(539619898)));

        data.Add(cad);

        foreach (var file in this.Files)
            data.Add(file.ToPdfXml(Offset));

        file_XML.Save(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620209)));
    }

    private void PrepareUniUpdateJobXML(CadProgram cadProgram, string dwgpath, string cadVersion, string jobProps)
    {
        XDocument file_XML = new XDocument(
            new XDeclaration(StringResolver.Resolve(539620085), StringResolver.Resolve(539620075), StringResolver.Resolve(539620063)));
        XElement data = new XElement(StringResolver.Resolve(539620190));
        file_XML.Add(data);
        data.SetAttributeValue(StringResolver.Resolve(539620053), Title.Replace((char)31, ' '));
        data.SetAttributeValue(StringResolver.Resolve(539619855), StringResolver.Resolve(539620093));
        data.SetAttributeValue(StringResolver.Resolve(539620035), this.Identifier);

        // Get CAD information
        XElement cad = new XElement(cadProgram.ToString().ToLower());
        cad.SetAttributeValue(StringResolver.Resolve(539603133), cadVersion);
        cad.SetAttributeValue(cadProgram.ToString().ToLower(), dwgpath);
        // ProjectId appears only here and in the image-folder descriptor; a null ProjectId leaves
        // the attribute out.
        cad.SetAttributeValue(StringResolver.Resolve(539619831), this.ProjectId);
        if (!string.IsNullOrWhiteSpace(jobProps))
            cad.SetAttributeValue(StringResolver.Resolve(539619967), jobProps);
        foreach (var element in this.ExtraElements)
            cad.Add(element);

        cad.SetAttributeValue(StringResolver.Resolve(539619948), Offset.ToString2(StringResolver.Resolve(539619898)));

        data.Add(cad);

        // Describes only embedded files and the file with the resolved path name, using
        // ToAlternateXml instead of ToPdfXml.
        foreach (var file in this.Files.Where(f => f.IsEmbedded || f.FilePath == StringResolver.Resolve(539620330)))
            data.Add(file.ToAlternateXml(Offset));

        // Saved under its own resolved name, which PrepareUniUpdateUploadInput reads back when
        // filling the main archive.
        file_XML.Save(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620167)));
    }

    private void PrepareImageFolderXML()
    {
        XDocument file_XML = new XDocument(
            new XDeclaration(StringResolver.Resolve(539620085), StringResolver.Resolve(539620075), StringResolver.Resolve(539620063)));
        XElement root = new XElement(StringResolver.Resolve(539619820));
        root.SetAttributeValue(StringResolver.Resolve(539619831), this.Identifier);
        root.SetAttributeValue(StringResolver.Resolve(539622466), (Origin - global::Identifier.CreateRotationY(Rotation).TransformPoint(Offset)).ToString2(StringResolver.Resolve(539619898)));
        root.SetAttributeValue(StringResolver.Resolve(539619885), Rotation.ToString(StringResolver.Resolve(539619870), CultureInfo.InvariantCulture));
        root.SetAttributeValue(StringResolver.Resolve(539606267), this.Signature);
        file_XML.Add(root);

        XElement model = new XElement(StringResolver.Resolve(539619805));
        model.SetAttributeValue(StringResolver.Resolve(539591474), Title.Replace((char)31, ' '));
        model.SetAttributeValue(StringResolver.Resolve(539619792), GetFormat());
        model.SetAttributeValue(StringResolver.Resolve(539619831), this.ProjectId);
        model.SetAttributeValue(StringResolver.Resolve(539619855), StringResolver.Resolve(539620093));
        root.Add(model);

        // Each non-ElementNode file is opened and hashed, so every such file must exist in
        // WorkDirectory; File.OpenRead throws for a missing one.
        foreach (ExportedFile file in this.Files.Where(f => !(f is ElementNode)))
        {
            using (FileStream stream = File.OpenRead(Path.Combine(this.WorkDirectory, file.FilePath)))
            {
                string hash = ImageFolderFileHashMd5(stream);
                root.Add(file.ToXmlWithLabel(hash));
            }
        }

        // Unlike the Calbedex descriptor, the wrapping element is written only when there is at
        // least one level, and levels carry no active flag.
        if (Layers != null && Layers.Count > 0)
        {
            XElement levels = new XElement(StringResolver.Resolve(539619777));
            foreach (var level in Layers)
            {
                XElement levelElement = new XElement(StringResolver.Resolve(539619636));
                levelElement.SetAttributeValue(StringResolver.Resolve(539591293), level.Name.Replace((char)31, ' '));
                levelElement.SetAttributeValue(StringResolver.Resolve(539619831), level.GetCode());
                levelElement.SetAttributeValue(StringResolver.Resolve(539619750), (level.GetElevation() - Origin.Y).ToString(CultureInfo.InvariantCulture));
                levels.Add(levelElement);
            }
            root.Add(levels);
        }

        file_XML.Save(Path.Combine(this.WorkDirectory, StringResolver.Resolve(539620001)));
    }

    private static string ImageFolderFileHashMd5(FileStream stream)
    {
        // The hash input is a fixed resolved prefix followed by the Base64 MD5 of the stream
        // contents, and HashUtil.HashString is applied to that combined string.
        string first = StringResolver.Resolve(539619624);
        string str = HashUtil.HashString(first + HashUtil.GetMd5Base64FromStream(stream));
        return str;
    }

    public void Dispose()
    {
        this.Cleanup(true);
        GC.SuppressFinalize((object) this);
    }

    /// <summary>
    /// Runs at most once: disposedValue is set even when deletion fails, so a failed cleanup is not
    /// retried and errors are swallowed. Deleting WorkDirectory also removes the archives the
    /// incremental and UniUpdate routes built inside it.
    /// </summary>
    protected void Cleanup(bool disposing)
    {
        if (disposedValue)
            return;
        try
        {
            if (Directory.Exists(this.WorkDirectory))
                Directory.Delete(this.WorkDirectory, true);
            if (this.MainArchivePath != null && File.Exists(this.MainArchivePath))
                File.Delete(this.MainArchivePath);
        }
        catch
        {
            // supress error
        }
        this.disposedValue = true;
    }

    /// <summary>
    /// The enum name becomes the format attribute of the image-folder descriptor.
    /// </summary>
    public void SetProgram(CadProgram program) => this.SetFormat(program.ToString());

    public void SetDefaultName() => this.SetFormat(StringResolver.Resolve(539619601));
}
