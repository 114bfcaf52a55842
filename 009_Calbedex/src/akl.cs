using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CoordinateValue : ShapeBase
{
    public Vector2 Point;

    public CoordinateValue(Vector2 point)
    {
        this.Point = point;
    }

    public override string ToString()
    {
        string text = StringTable.Get(1874176720);
        string text2 = this.Point.X.ToString();
        string text3 = StringTable.Get(1874120500);
        string text4 = this.Point.Y.ToString();

        string result = text + text2 + text3 + text4;
        return result;
    }

    /// <summary>
    /// Despite the name, this translates the point by adding the given offset.
    /// </summary>
    public override void WriteElement(Vector2 point)
    {
        this.Point += point;
    }

    /// <summary>
    /// Scales the point by the factor, so 2.0 doubles both coordinates and a negative factor
    /// mirrors it through the origin.
    /// </summary>
    public override void WriteNumber(double factor)
    {
        this.Point *= factor;
    }

    public override void __nf9bd8ccedb206e7a1741a95f(double angle, Vector2 center)
    {
        this.Point = this.Point.RotatedAround(angle, center);
    }

    /// <summary>
    /// A single point only widens the bounds; it contributes no vertices or indices to the
    /// geometry.
    /// </summary>
    public override void InitializeContext(BoundingBox bounds)
    {
        bounds.Expand(this.Point);
    }

    public override void __nadd720af54d72d113effdef7(ref List<Vector2> vertices, ref List<int> indices, BoundingBox bounds)
    {
    }

    public override XElement ToXElement(bool layers, int num = 5)
    {
        string text = ShapeBase.IndentString(num);
        // The layer attribute is emitted only when layers is true; a null entry in the content
        // array is skipped by XElement.
        XElement result = new XElement(StringTable.Get(1874187152), new object[]
        {
            new XAttribute(StringTable.Get(1874185174), this.Point.Format(text)),
            (!layers) ? null : new XAttribute(StringTable.Get(1874170387), this.Column.ToString())
        });
        return result;
    }

    /// <summary>
    /// Always reports invalid, whatever the point holds.
    /// </summary>
    [SpecialName]
    public override bool IsValid()
    {
        return false;
    }

    internal static CoordinateValue FromXml(XElement element)
    {
        // Throws if the expected attribute is missing, since Attribute then returns null; only the
        // point is read back, not the layer column written by ToXElement.
        CoordinateValue result = new CoordinateValue(Vector2.Parse(element.Attribute(StringTable.Get(1874185174)).Value));
        return result;
    }
}

public sealed class NumberedItem : ReferenceElement
{
    private readonly int number;

    public NumberedItem(string value, int number) : base(value)
    {
        this.number = number;
    }

    [SpecialName]
    public override string GetXmlName()
    {
        return StringTable.Get(1874087972);
    }

    [SpecialName]
    public override string GetRootName()
    {
        return StringTable.Get(1874096085);
    }

    /// <summary>
    /// Adds the number as an extra attribute on the element built by the base class, replacing any
    /// attribute of the same name.
    /// </summary>
    public override XElement ToXml(Vector32 vertex)
    {
        XElement xelement = base.ToXml(vertex);
        xelement.SetAttributeValue(StringTable.Get(1874089139), this.number);
        return xelement;
    }
}

internal sealed class ValidationRules2 : ValidatorBase<UploadSession>
{
    private bool HasNamedModelFile(List<PluginWeb_File> files)
    {
        // Only the first file with the Model asset type is checked; a later model file with a name
        // does not count.
        PluginWeb_File pluginWeb_File = files.Find((PluginWeb_File file) => file.FileAssetType == ModelType.Model);
        if (pluginWeb_File == null || string.IsNullOrEmpty(pluginWeb_File.NativeCadName))
        {
            return false;
        }
        return true;
    }
}

public sealed class PluginOptions : Plugin_AbstractData
{
    private int order;

    private string title;

    private string code;

    public int GetOrder()
    {
        int result = this.order;
        return result;
    }

    public void SetOrder(int value)
    {
        this.order = value;
    }

    public string GetTitle()
    {
        string result = this.title;
        return result;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public string GetCode()
    {
        string result = this.code;
        return result;
    }

    public void SetCode(string value)
    {
        this.code = value;
    }
}

internal sealed class UploadRecord : IIssueRecord
{
    /// <summary>
    /// Plain field-backed accessors with no validation; null and empty values are stored as given.
    /// </summary>
    private Identifier2 issueId;

    private string id;

    private string title;

    private bool closed;

    private bool locked;

    private bool archived;

    private long? assigneeId;

    private DateTime? uploadedAt;

    private List<PluginFeature> types;

    private bool pending;

    private long? parentId;

    private bool pinned;

    [SpecialName]
    public Identifier2 GetIssueId()
    {
        Identifier2 result = this.issueId;
        return result;
    }

    [SpecialName]
    public void SetIssueId(Identifier2 value)
    {
        this.issueId = value;
    }

    [SpecialName]
    public string GetId()
    {
        string result = this.id;
        return result;
    }

    [SpecialName]
    public void SetId(string value)
    {
        this.id = value;
    }

    [SpecialName]
    public string GetTitle()
    {
        string result = this.title;
        return result;
    }

    [SpecialName]
    public void SetTitle(string value)
    {
        this.title = value;
    }

    [SpecialName]
    public bool IsClosed()
    {
        bool result = this.closed;
        return result;
    }

    [SpecialName]
    public void SetClosed(bool value)
    {
        this.closed = value;
    }

    [SpecialName]
    public bool IsLocked()
    {
        bool result = this.locked;
        return result;
    }

    [SpecialName]
    public void SetLocked(bool value)
    {
        this.locked = value;
    }

    [SpecialName]
    public bool IsArchived()
    {
        bool result = this.archived;
        return result;
    }

    [SpecialName]
    public void SetArchived(bool value)
    {
        this.archived = value;
    }

    [SpecialName]
    public long? GetAssigneeId()
    {
        long? result = this.assigneeId;
        return result;
    }

    [SpecialName]
    public void SetAssigneeId(long? value)
    {
        this.assigneeId = value;
    }

    /// <summary>
    /// Getter and setter share one name and differ only by parameter, as with IsPending.
    /// </summary>
    public DateTime? UploadedAt()
    {
        DateTime? result = this.uploadedAt;
        return result;
    }

    public void UploadedAt(DateTime? value)
    {
        this.uploadedAt = value;
    }

    [SpecialName]
    public List<PluginFeature> GetTypes()
    {
        List<PluginFeature> result = this.types;
        return result;
    }

    [SpecialName]
    public void SetTypes(List<PluginFeature> value)
    {
        this.types = value;
    }

    public bool IsPending()
    {
        bool result = this.pending;
        return result;
    }

    public void IsPending(bool value)
    {
        this.pending = value;
    }

    [SpecialName]
    public long? GetParentId()
    {
        long? result = this.parentId;
        return result;
    }

    [SpecialName]
    public void SetParentId(long? value)
    {
        this.parentId = value;
    }

    [SpecialName]
    public bool IsPinned()
    {
        bool result = this.pinned;
        return result;
    }

    [SpecialName]
    public void SetPinned(bool value)
    {
        this.pinned = value;
    }
}
