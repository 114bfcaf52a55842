/*
 * Checks an arc constraint's origin, direction and angle once in the constructor, keeps them in
 * readonly fields, and adds them as three attributes to the element produced by the base ToXml.
 */
using System;
using System.Xml.Linq;

internal sealed class ArcConstraint : ElementNode
{
	private readonly Vector3 origin;

	private readonly Vector3 direction;

	private readonly double angle;

	public ArcConstraint(Vector3 origin, Vector3 direction, double angle)
	{
		if (!origin.IsFinite())
		{
			throw new ArgumentException(string.Format(StringResolver.Resolve(539561669), StringResolver.Resolve(539561502), origin));
		}
		// Direction must be finite, nonzero and have no negative component: (0, 0, 1) passes, (1,
		// -0.5, 0) throws.
		if (!direction.IsFinite() || direction == Vector3.Zero() || HasNegativeComponent(direction))
		{
			throw new ArgumentException(string.Format(StringResolver.Resolve(539561669), StringResolver.Resolve(539561489), direction));
		}
		// Both bounds are inclusive, so 360 passes and 360.5 throws.
		if (angle < -360d || angle > 360d)
		{
			throw new ArgumentException(StringResolver.Resolve(539561478));
		}
		this.origin = origin;
		this.direction = direction;
		this.angle = angle;
	}

	private bool HasNegativeComponent(Vector3 vector)
	{
		if (vector.X < 0d || vector.Y < 0d)
		{
			return true;
		}
		return vector.Z < 0d;
	}

	public override string GetElementName()
	{
		return StringResolver.Resolve(539561574);
	}

	public override XElement ToXml()
	{
		XElement element = base.ToXml();
		element.SetAttributeValue(StringResolver.Resolve(539561502), origin);
		element.SetAttributeValue(StringResolver.Resolve(539561489), direction);
		element.SetAttributeValue(StringResolver.Resolve(539619885), angle);
		return element;
	}
}
