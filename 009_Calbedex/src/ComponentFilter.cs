/*
 * Collects the shapes that lie within a bounding box, flattening element groups recursively into
 * one list.
 */
using System.Collections.Generic;

internal static class ComponentFilter
{
    public static List<ShapeBase> FilterByPredicate(List<ShapeBase> shapes, BoundingBox bounds)
    {
        List<ShapeBase> result = new List<ShapeBase>();
        foreach (ShapeBase shape in shapes)
        {
            // Embedded files and triple point entries are always kept, whatever their bounds.
            if (shape is EmbeddedFile || shape is TriplePointEntry)
            {
                result.Add(shape);
                continue;
            }

            if (shape is ElementGroup group)
            {
                // The group itself is not added, only its matching children.
                result.AddRange(FilterByPredicate(group.Children, bounds));
            }
            else
            {
                // The shape's bounds are built by applying its context to an empty box.
                BoundingBox shapeBounds = new BoundingBox();
                shape.ApplyContext(shapeBounds);
                if (bounds.Intersects(shapeBounds))
                    result.Add(shape);
            }
        }
        return result;
    }
}
