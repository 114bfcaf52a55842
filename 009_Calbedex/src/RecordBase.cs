/*
 * Base for records that wrap a T0 instance and describe it as XML. Subclasses supply the values,
 * and ToXml writes kind, title, index and description as attributes of one element.
 */
using System.Xml.Linq;

internal abstract class RecordBase<T0> where T0 : class {
    private readonly T0 instance;

    protected abstract string GetTitle();
    protected abstract long GetSize();
    protected abstract string GetKind();
    protected abstract string GetDescription();
    protected abstract int GetIndex();

    protected RecordBase(T0 instance) {
        this.instance = instance;
    }

    protected T0 GetInstance() {
        return instance;
    }

    /// <summary>
    /// XAttribute throws ArgumentNullException for a null value, so GetKind, GetTitle and
    /// GetDescription must not return null.
    /// </summary>
    public virtual XElement ToXml() {
        XElement element = new XElement(StringTable.Get(1874073126));
        element.Add(new XAttribute(StringTable.Get(1874073054), GetKind()));
        element.Add(new XAttribute(StringTable.Get(1874073044), GetTitle()));
        element.Add(new XAttribute(StringTable.Get(1874073036), GetIndex()));
        element.Add(new XAttribute(StringTable.Get(1874088152), GetDescription()));
        return element;
    }
}
