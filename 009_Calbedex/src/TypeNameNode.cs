/*
 * Builds a display name for a .NET Type from three parts: the declaring type's name, the type's
 * own name without its generic arity marker, and a suffix made by joining the names of its generic
 * arguments. Argument names are resolved recursively. Collections get a "var<" prefix and
 * nullables an "opt<" prefix. Other types go through ContractFactory.CreateContract, and a
 * CompositeItems result is unwrapped to its first member that is not a NullEntry. Two lambdas are
 * created lazily and cached in static fields of a nested holder class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class TypeNameNode : NamedEntity
{
	[Serializable]
	private sealed class DelegateCache
	{
		public static Func<string, string, string> JoinStrings;

		public static Func<INode, bool> IsNotSentinel;

		public static readonly DelegateCache Instance = new DelegateCache();
	}

	/// <summary>
	/// PascalCased name of the declaring type; for a type that is not nested it is computed from an
	/// empty string.
	/// </summary>
	public readonly string ParentName;

	private readonly string baseName;

	private readonly string genericSuffix;

	public TypeNameNode(Type type)
	{
		baseName = GetBaseName(type);
		ParentName = GetParentName(type);
		genericSuffix = GetGenericSuffix(type);
	}

	public sealed override string GetName()
	{
		return ParentName + baseName + genericSuffix;
	}

	public sealed override IReadOnlyList<string> GetTags()
	{
		List<string> list = new List<string>();
		list.Add(GetName());
		return list;
	}

	public sealed override INode GetParent()
	{
		return this;
	}

	public sealed override INode GetOwner()
	{
		INode[] array = new INode[2];
		array[0] = this;
		array[1] = new NullEntry();
		// Pairs this node with a NullEntry sentinel; GetTypeName(INode) skips such sentinels when
		// it unwraps a CompositeItems.
		return new CompositeItems(array);
	}

	public sealed override bool IsEnabled()
	{
		return false;
	}

	private static string GetParentName(Type type)
	{
		string name = type.DeclaringType?.Name;
		if (name == null)
		{
			name = string.Empty;
		}
		return ContractFactory.ToPascalCase(name);
	}

	private static string GetBaseName(Type type)
	{
		string text = type.Name;
		if (type.IsGenericType)
		{
			int index = text.IndexOf('`');
			// IndexOf returns -1 when there is no backtick, which keeps the full name;
			// "Dictionary`2" has its backtick at index 10 and becomes "Dictionary".
			text = index < 0 ? text : type.Name.Substring(0, index);
		}
		return text;
	}

	private static string GetGenericSuffix(Type type)
	{
		if (!type.IsGenericType)
		{
			return string.Empty;
		}
		IEnumerable<string> items = from argumentName in from argument in type.GetGenericArguments()
				select GetTypeName(argument)
			select ContractFactory.ToPascalCase(argumentName);
		string seed = string.Empty;
		Func<string, string, string> join = DelegateCache.JoinStrings;
		if (join == null)
		{
			join = (left, right) => left + right;
			DelegateCache.JoinStrings = join;
		}
		// The seed is empty and the join adds no separator, so argument names are concatenated
		// directly in declaration order.
		return items.Aggregate(seed, join);
	}

	private static string GetTypeName(Type type)
	{
		if (ContractFactory.IsCollectionType(type))
		{
			Type itemType = ContractFactory.GetCollectionItemType(type);
			// Recursion stacks the prefixes, so a collection of collections yields "var<var<"
			// followed by the innermost item name.
			return "var<" + GetTypeName(itemType);
		}
		if (ContractFactory.IsNullableType(type))
		{
			Type underlyingType = Nullable.GetUnderlyingType(type);
			return "opt<" + GetTypeName(underlyingType);
		}
		return GetTypeName(ContractFactory.CreateContract(type, NameStyle.Qualified));
	}

	private static string GetTypeName(INode node)
	{
		if (node is CompositeItems composite)
		{
			IReadOnlyList<INode> items = composite.Items;
			Func<INode, bool> isNotSentinel = DelegateCache.IsNotSentinel;
			if (isNotSentinel == null)
			{
				isNotSentinel = item => !(item is NullEntry);
				DelegateCache.IsNotSentinel = isNotSentinel;
			}
			// First throws InvalidOperationException if every item is a NullEntry.
			return GetTypeName(items.First(isNotSentinel));
		}
		if (node is TypeNameNode typeNode)
		{
			// Uses only the base name and suffix, so a nested argument type does not get its
			// declaring type's name prefixed here.
			return typeNode.baseName + typeNode.genericSuffix;
		}
		return ContractFactory.ToPascalCase(node.GetName());
	}
}
