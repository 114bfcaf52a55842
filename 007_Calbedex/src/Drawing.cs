/*
 * Groups a drawing's shapes, page markers, transform, options and zoom, which defaults to 1.
 */
using System.Collections.Generic;

internal sealed class Drawing
{
	public List<ElementBase> Shapes;

	public List<DrawingConverter.PageMarker> Annotations;

	public AffineTransform Style;

	public auk Options;

	public double Zoom = 1.0;
}
