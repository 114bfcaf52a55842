/*
 * Base for descriptors tied to a runtime Type given at construction. Subclasses supply units and a
 * name. GetTargetTypeName throws if that Type was null.
 */
using System;

internal abstract class GeometryTypeBase
{
	private readonly Type targetType;

	protected GeometryTypeBase(Type type)
	{
		targetType = type;
	}

	public Type GetTargetType()
	{
		return targetType;
	}

	public string GetTargetTypeName()
	{
		return GetTargetType().FullName;
	}

	public abstract ObjectKind GetUnits();

	public abstract string GetName();
}
