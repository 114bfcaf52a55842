/*
 * Wraps one reference-type object so it can be written as XML. Subclasses read it through GetInner
 * and supply category, label, index and description, which ToXElement writes as attributes of a
 * single element.
 */
using System.Xml.Linq;
using Autodesk.Revit.DB;

internal abstract class XmlElementBase<T0> where T0 : class
{
	private readonly T0 inner;

	protected abstract string GetLabel();

	protected abstract long GetSize();

	protected abstract string GetCategory();

	protected abstract string GetDescription();

	protected abstract int GetIndex();

	protected XmlElementBase(T0 obj)
	{
		this.inner = obj;
	}

	protected T0 GetInner()
	{
		return this.inner;
	}

	/// <summary>
	/// Attributes are written in the order category, label, index, description. Their names and the
	/// element name come from StringResolver at run time, and overrides can add to the returned
	/// element.
	/// </summary>
	public virtual XElement ToXElement()
	{
		XElement xelement = new XElement(StringResolver.Resolve(539567552));
		xelement.Add(new XAttribute(StringResolver.Resolve(539567416), this.GetCategory()));
		xelement.Add(new XAttribute(StringResolver.Resolve(539567406), this.GetLabel()));
		xelement.Add(new XAttribute(StringResolver.Resolve(539567398), this.GetIndex()));
		string value = this.GetDescription();
		xelement.Add(new XAttribute(StringResolver.Resolve(539619831), value));
		return xelement;
	}
}
