/*
 * Class attribute, usable several times on one class, that records a related Type exposed as
 * RelatedType; it is applied to itself.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[RelatedType(typeof(Attribute))]
public sealed class RelatedTypeAttribute : Attribute
{
	private readonly Type relatedType;

	public RelatedTypeAttribute([MarkerAttribute3] Type type)
	{
		relatedType = type;
	}

	[MarkerAttribute3]
	public Type RelatedType => relatedType;
}
