/*
 * Defines report and export item models. ProjectFileItem can be built from one building model, or
 * as a list from several documents that share one settings object. For the list, ItemMapper holds
 * the settings so that its MapItem can serve as the Select projection. VersionedCadItem adds a
 * version attribute to the PDF XML its base class builds. NamedChoice is a closed set of named
 * values created once as static instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ProjectFileItem : ReportEntryBase
{
    private string creator;
    private string comments;

    /// <summary>
    /// One item per document, in input order. Path, level and file name suffix come from the shared
    /// settings, and the rest comes from each document. A null documents list makes Select throw
    /// ArgumentNullException.
    /// </summary>
    public static List<ProjectFileItem> CreateFromItems(ViewExportSettings settings, List<DocumentInfo> documents)
    {
        var mapper = new ItemMapper { Source = settings };
        return documents.Select(mapper.MapItem).ToList();
    }

    /// <summary>
    /// Maps the model's getters onto the item one to one. The drawing info is fetched anew for each
    /// of its three labels.
    /// </summary>
    public static ProjectFileItem CreateFromFile(PluginWebBuildingModel model)
    {
        var item = new ProjectFileItem();
        item.SetPath(model.GetModelExternalId());
        item.SetLevel(model.GetNumber());
        // The drawing info may be null; title, creator and comments then stay null instead of throwing.
        item.Title = model.GetDrawingInfo()?.GetPrimaryLabel();
        item.SetCreatedAt(model.GetTimestamp());
        item.SetCategory(model.GetPackagePath());
        item.SetSubtitle(model.GetGeometrySelection());
        item.SetPrefix(model.GetFileExternalId());
        item.SetCreator(model.GetDrawingInfo()?.GetSecondaryLabel());
        item.SetSuffix(model.FileName);
        item.SetComments(model.GetDrawingInfo()?.GetTertiaryLabel());
        // The item limit is parsed from the same geometry selection that becomes the subtitle.
        item.NameFormatIndex = UploadManifest.ParseItemLimit(model.GetGeometrySelection());
        return item;
    }

    public string GetCreator()
    {
        return creator;
    }

    public void SetCreator(string value)
    {
        creator = value;
    }

    public string GetComments()
    {
        return comments;
    }

    public void SetComments(string value)
    {
        comments = value;
    }

    private sealed class ItemMapper
    {
        public ViewExportSettings Source;

        internal ProjectFileItem MapItem(DocumentInfo document)
        {
            var item = new ProjectFileItem();
            // The same settings values go on every item of the list.
            item.SetPath(Source.GetNote());
            item.SetLevel(Source.GetNumber());
            item.Title = document.GetOwner();
            item.SetCreatedAt(document.GetCreatedAt());
            item.SetCategory(document.GetNote());
            item.SetSubtitle(document.GetAuthor());
            item.SetPrefix(document.GetTitle());
            // Creator is always null for document-based items. CreateFromFile instead fills it
            // from the drawing's secondary label.
            item.SetCreator(null);
            item.SetComments(document.GetSource());
            item.SetSuffix(Source.FileName);
            return item;
        }
    }
}

internal sealed class ProgramDescriptor : FileBackedItem
{
    public override string GetElementName()
    {
        return StringResolver.Resolve(539619476);
    }

    public override XElement ToXml()
    {
        return base.ToXml();
    }
}

internal sealed class VersionedCadItem : ExportedFile
{
    private int version;

    public VersionedCadItem(string name, int version) : base(name)
    {
        this.version = version;
    }

    public override string CreateElementName()
    {
        return StringResolver.Resolve(539619459);
    }

    public override string GetElementName()
    {
        return StringResolver.Resolve(539619572);
    }

    public override XElement ToPdfXml(Vector3 offset)
    {
        // The base element is built first and then given the version attribute. SetAttributeValue
        // replaces an attribute of the same name if the base already set one.
        XElement element = base.ToPdfXml(offset);
        element.SetAttributeValue(StringResolver.Resolve(539622678), version);
        return element;
    }
}

internal sealed class PluginDataItem : Plugin_AbstractData
{
    private string primaryText;
    private string secondaryText;

    public string GetPrimaryText()
    {
        return primaryText;
    }

    public void SetPrimaryText(string value)
    {
        primaryText = value;
    }

    public string GetSecondaryText()
    {
        return secondaryText;
    }

    public void SetSecondaryText(string value)
    {
        secondaryText = value;
    }
}

/// <summary>
/// The constructor is private, so the five static fields below are the only instances. Callers
/// compare them by reference, like enum members.
/// </summary>
public sealed class NamedChoice
{
    private string name;

    private NamedChoice(string name)
    {
        Name = name;
    }

    /// <summary>
    /// Static fields are initialized in textual order on the class's first use, and each resolves
    /// its string once.
    /// </summary>
    public static readonly NamedChoice Primary = new NamedChoice(StringResolver.Resolve(539527964));
    public static readonly NamedChoice Secondary = new NamedChoice(StringResolver.Resolve(539504974));
    public static readonly NamedChoice Tertiary = new NamedChoice(StringResolver.Resolve(539504829));
    public static readonly NamedChoice Quaternary = new NamedChoice(StringResolver.Resolve(539504817));
    public static readonly NamedChoice Quinary = new NamedChoice(StringResolver.Resolve(539504806));

    public string Name
    {
        get { return name; }
        private set { name = value; }
    }

    public override string ToString()
    {
        // Lowercases with the current culture for display only; Name keeps its original casing.
        return Name.ToLower();
    }
}
