/*
 * Collects elements from a list, recursing into CompositeNode children. ShapeRecord and Triangle
 * elements are kept unconditionally, and any other element is kept only when the bounds filled by
 * ApplyStyle intersect the area.
 */
using System.Collections.Generic;

internal static class ItemFilter
{
	public static List<ElementBase> FilterElements(List<ElementBase> elements, BoundingBox2 area)
	{
		ElementBase element = null;
		List<ElementBase> list = new List<ElementBase>();
		foreach (ElementBase item in elements)
		{
			element = item;
			if (element is ShapeRecord)
			{
				list.Add(element);
			}
			else if (element is Triangle)
			{
				list.Add(element);
			}
			else if (element is CompositeNode composite)
			{
				// The composite itself is not added, only its matching descendants, so the result
				// is flattened.
				list.AddRange(FilterElements(composite.children, area));
			}
			else
			{
				BoundingBox2 bounds = new BoundingBox2();
				element.ApplyStyle(bounds);
				if (area.Intersects(bounds))
				{
					list.Add(element);
				}
			}
		}
		return list;
	}
}
