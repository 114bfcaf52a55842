/*
 * Represents a triangle as three 2D points within the ElementBase hierarchy, and converts it to
 * and from a separated text line and an XML element. Translation and rotation move all three
 * points together, while scaling, style setup and point collection leave the triangle unchanged.
 * Parse and FromXml rebuild a triangle whose index is -1, the same as a newly constructed one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class Triangle : ElementBase
{
	public Vector2 FirstPoint;

	public Vector2 SecondPoint;

	public Vector2 ThirdPoint;

	public Triangle(Vector2 first, Vector2 second, Vector2 third)
	{
		FirstPoint = first;
		SecondPoint = second;
		ThirdPoint = third;
		// -1 marks an index that hasn't been assigned yet; ToXml writes the index only when asked.
		index = -1;
	}

	public override string ToString()
	{
		return ResourceStringLoader.LookupString(1372475801) + FirstPoint.X.ToString() + ResourceStringLoader.LookupString(1372535064) + FirstPoint.Y.ToString() + ResourceStringLoader.LookupString(1372535064) + SecondPoint.X.ToString() + ResourceStringLoader.LookupString(1372535064) + SecondPoint.Y.ToString() + ResourceStringLoader.LookupString(1372535064) + ThirdPoint.X.ToString() + ResourceStringLoader.LookupString(1372535064) + ThirdPoint.Y.ToString();
	}

	/// <summary>
	/// Despite its name, this method moves every vertex by the offset.
	/// </summary>
	public override void AddPoint(Vector2 offset)
	{
		FirstPoint += offset;
		SecondPoint += offset;
		ThirdPoint += offset;
	}

	public override void SetScale(double scale)
	{
	}

	public override void RotateAround(double angle, Vector2 center)
	{
		// Each vertex is rotated by the same angle about the same center, so the triangle keeps
		// its size and shape.
		FirstPoint = FirstPoint.RotatedAround(angle, center);
		SecondPoint = SecondPoint.RotatedAround(angle, center);
		ThirdPoint = ThirdPoint.RotatedAround(angle, center);
	}

	public override void InitStyle(BoundingBox2 bounds)
	{
	}

	public override void Collect(ref List<Vector2> points, ref List<int> indices, BoundingBox2 bounds)
	{
	}

	public static Triangle Parse(string[] parts)
	{
		string[] array = parts;
		return new Triangle(new Vector2(double.Parse(array[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers)), new Vector2(double.Parse(parts[3], Cultures.Numbers), double.Parse(parts[4], Cultures.Numbers)), new Vector2(double.Parse(parts[5], Cultures.Numbers), double.Parse(parts[6], Cultures.Numbers)));
	}

	public override XElement ToXml(bool includeIndex, int decimals = 5)
	{
		// The format string from HashPrefix sets how many decimal places each coordinate gets.
		// When includeIndex is false the null attribute is simply left out by XElement.
		string format = ElementBase.HashPrefix(decimals);
		return new XElement(ResourceStringLoader.LookupString(1372475782), new XAttribute(ResourceStringLoader.LookupString(1372562797), FirstPoint.Format(format)), new XAttribute(ResourceStringLoader.LookupString(1372534568), SecondPoint.Format(format)), new XAttribute(ResourceStringLoader.LookupString(1372475788), ThirdPoint.Format(format)), includeIndex ? new XAttribute(ResourceStringLoader.LookupString(1372481478), index.ToString()) : null);
	}

	[SpecialName]
	public override bool HasContent()
	{
		return true;
	}

	internal static Triangle FromXml(XElement element)
	{
		// If an attribute is missing, Attribute returns null and reading its Value throws.
		return new Triangle(Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372562797)).Value), Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372534568)).Value), Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372475788)).Value));
	}
}
