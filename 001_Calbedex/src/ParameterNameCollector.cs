/*
 * Gathers a sorted, duplicate-free list of parameter names from a set of Revit views. It takes
 * each parameter with a non-empty display value and integer, string or element-id storage, then
 * adds every parameter name bound in the first view's document. The binding walk yields nothing
 * for a null or family document.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class ParameterNameCollector
{
	internal sealed class ParameterBinding
	{
		public string Name;

		public Definition Definition;

		public ElementBinding Binding;

		public string Note;
	}

	/// <summary>
	/// skipReadOnly drops read-only parameters before any other check; excludeInternal filters only
	/// integer parameters with a built-in definition, while string and element-id ones are kept
	/// regardless.
	/// </summary>
	public static List<string> CollectParameterNames(IEnumerable<View> views, bool excludeInternal, bool skipReadOnly)
	{
		List<View> viewList = views.ToList();
		HashSet<string> hashSet = new HashSet<string>();
		viewList.ForEach(delegate(View view)
		{
			foreach (Parameter item in view.ParametersMap)
			{
				if (skipReadOnly && item.IsReadOnly)
				{
					continue;
				}
				// Parameters with a null or empty display string are ignored, as are storage types
				// other than the three handled below.
				if (!string.IsNullOrEmpty(item.AsValueString()))
				{
					switch (item.StorageType)
					{
					case StorageType.Integer:
						if (!(item.Definition is InternalDefinition & excludeInternal))
						{
							hashSet.Add(item.Definition.Name);
						}
						break;
					case StorageType.String:
					case StorageType.ElementId:
						hashSet.Add(item.Definition.Name);
						break;
					}
				}
			}
		});
		// Bound names are read from the first view's document only; an empty view list adds none.
		if (CollectionHelpers.HasItems(viewList))
		{
			hashSet.UnionWith(GetBoundParameterNames(viewList[0].Document));
		}
		List<string> names = hashSet.ToList();
		names.Sort();
		return names;
	}

	private static List<ParameterBinding> GetParameterBindings(Document document)
	{
		if (document is null)
		{
			return new List<ParameterBinding>();
		}
		if (document.IsFamilyDocument)
		{
			return new List<ParameterBinding>();
		}
		List<ParameterBinding> list = new List<ParameterBinding>();
		DefinitionBindingMapIterator definitionBindingMapIterator = document.ParameterBindings.ForwardIterator();
		while (definitionBindingMapIterator.MoveNext())
		{
			// Current is cast with as, so a binding that isn't an ElementBinding leaves Binding
			// null; only Name is used afterwards.
			ParameterBinding item = new ParameterBinding
			{
				Definition = definitionBindingMapIterator.Key,
				Name = definitionBindingMapIterator.Key.Name,
				Binding = definitionBindingMapIterator.Current as ElementBinding
			};
			list.Add(item);
		}
		return list;
	}

	private static HashSet<string> GetBoundParameterNames(Document document)
	{
		List<ParameterBinding> list = GetParameterBindings(document);
		HashSet<string> hashSet = new HashSet<string>();
		if (list == null || list.Count <= 0)
		{
			return hashSet;
		}
		foreach (ParameterBinding item in list)
		{
			hashSet.Add(item.Name);
		}
		return hashSet;
	}
}
