/*
 * Abstract base that pairs a runtime Type, fixed at construction, with a kind and name supplied by
 * subclasses; GetFullTypeName returns that Type's FullName.
 */
using System;

internal abstract class TypeHolder
{
	private readonly Type varType;

	public abstract TypeKind GetMetadata();

	public abstract string GetName();

	protected TypeHolder(Type paramsType)
	{
		varType = paramsType;
	}

	public Type GetRuntimeType()
	{
		return varType;
	}

	public string GetFullTypeName()
	{
		return GetRuntimeType().FullName;
	}
}
