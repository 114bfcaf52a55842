/*
 * Refills a Drawing's shapes and annotations, either parsed from a source by ShapeLoader or
 * supplied directly. It also builds render and export option objects from a LogTarget.
 */
using System.Collections.Generic;

internal static class ViewMappingExtensions
{
	public static void ReplaceContents(this Drawing drawing, string source, Dictionary<string, string[]> mappings)
	{
		// The old lists are emptied in place, so anyone else holding them sees them empty.
		drawing.Shapes?.Clear();
		drawing.Annotations?.Clear();
		drawing.Shapes = ShapeLoader.LoadShapes(source, out drawing.Annotations, mappings, false);
		// The loaded annotations are reversed in place after loading.
		drawing.Annotations.Reverse();
	}

	public static void ReplaceContents(this Drawing drawing, List<ElementBase> shapes, List<DrawingConverter.PageMarker> markers)
	{
		// Passing the drawing's own lists into this overload would empty them before they are
		// reassigned.
		drawing.Shapes?.Clear();
		drawing.Annotations?.Clear();
		drawing.Shapes = shapes;
		drawing.Annotations = markers;
		drawing.Annotations.Reverse();
	}

	internal static RenderDocument ToViewOptions(this LogTarget target)
	{
		RenderDocument document = new RenderDocument();
		document.SetOverrideColor(target.GetOverrideColor());
		document.SetEnabled(target.eko);
		// The text scale is a fixed value, not one taken from the target.
		document.SetTextScale(1.16);
		document.SetProperties(target.GetOptions());
		return document;
	}

	internal static ExportOptions ToViewInfo(this LogTarget target)
	{
		return new ExportOptions
		{
			nfu = target.GetTempFolder(),
			nfv = target.GetSubtitle(),
			nfw = target.GetVisible()
		};
	}
}
