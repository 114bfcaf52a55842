/*
 * Models one cubic Bézier curve element with four control points, a color kept in depth, a segment
 * number in index, and a Weight. Translation, scaling and rotation act on all four control points;
 * InitStyle grows a bounding box to the curve's exact extent by adding the endpoints and the
 * interior turning points found from the derivative's roots. Collect flattens the curve into
 * straight segments stored as point pairs, which ToString prints. FromXml and FromStrings rebuild
 * curves from XML attributes and from a split text record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class CubicBezier : ElementBase
{
	public Vector2[] ControlPoints;

	public double Weight;

	public CubicBezier(Vector2 start, Vector2 control1, Vector2 control2, Vector2 end, int color, int seg, double maxsize)
	{
		ControlPoints = new Vector2[4];
		ControlPoints[0] = start;
		ControlPoints[1] = control1;
		ControlPoints[2] = control2;
		ControlPoints[3] = end;
		depth = color;
		index = seg;
		Weight = maxsize;
	}

	protected Vector2 EvaluateBezier(double t)
	{
		// Bernstein form (1-t)^3 P0 + 3(1-t)^2 t P1 + 3(1-t) t^2 P2 + t^3 P3; t = 0 gives P0 and t
		// = 1 gives P3.
		return ControlPoints[0] * (1.0 - t) * (1.0 - t) * (1.0 - t) + ControlPoints[1] * 3.0 * (1.0 - t) * (1.0 - t) * t + ControlPoints[2] * 3.0 * (1.0 - t) * t * t + ControlPoints[3] * t * t * t;
	}

	public override void AddPoint(Vector2 offset)
	{
		for (int i = 0; i < 4; i++)
		{
			ControlPoints[i] += offset;
		}
	}

	public override void SetScale(double factor)
	{
		for (int i = 0; i < 4; i++)
		{
			ControlPoints[i] *= factor;
		}
		// Weight scales with the points, but translation and rotation leave it unchanged.
		Weight *= factor;
	}

	public override void RotateAround(double angle, Vector2 origin)
	{
		for (int i = 0; i < 4; i++)
		{
			ControlPoints[i] = ControlPoints[i].RotatedAround(angle, origin);
		}
	}

	public override bool HasContent()
	{
		return false;
	}

	/// <summary>
	/// Solves a*t^2 + b*t + c = 0 after scaling by the smallest nonzero coefficient magnitude, so
	/// the 1E-10 cutoffs are relative. Returns no roots if all three are zero, or if a and b both
	/// vanish after scaling.
	/// </summary>
	private List<double> SolveQuadratic(double a, double b, double c)
	{
		double num = Math.Abs(a);
		// Picks the smallest nonzero magnitude among a, b and c as the divisor; e.g. a = 2, b = 0,
		// c = 8 gives 2.
		if (num == 0.0 || (b != 0.0 && Math.Abs(b) < num))
		{
			num = Math.Abs(b);
		}
		if (num == 0.0 || (c != 0.0 && Math.Abs(c) < num))
		{
			num = Math.Abs(c);
		}
		// Also catches a tiny nonzero divisor, e.g. only a = 1E-20, which likewise yields no
		// roots.
		if (num < 1E-15)
		{
			return new List<double>();
		}
		a /= num;
		if (Math.Abs(a) < 1E-10)
		{
			a = 0.0;
		}
		b /= num;
		if (Math.Abs(b) < 1E-10)
		{
			b = 0.0;
		}
		c /= num;
		if (Math.Abs(c) < 1E-10)
		{
			c = 0.0;
		}
		List<double> list = new List<double>();
		// Falls back to the linear equation b*t + c = 0, whose single root is -c/b.
		if (a == 0.0)
		{
			if (b == 0.0)
			{
				return list;
			}
			list.Add(-c / b);
			return list;
		}
		double num2 = b * b - 4.0 * a * c;
		// A near-zero discriminant is snapped to zero so a double root gives one entry rather than
		// two close ones or none.
		if (Math.Abs(num2) < 1E-10)
		{
			num2 = 0.0;
		}
		if (num2 < 0.0)
		{
			return list;
		}
		list.Add((0.0 - b + Math.Sqrt(num2)) / (2.0 * a));
		if (num2 > 0.0)
		{
			list.Add((0.0 - b - Math.Sqrt(num2)) / (2.0 * a));
		}
		return list;
	}

	public override void InitStyle(BoundingBox2 bounds)
	{
		bounds.Expand(EvaluateBezier(0.0));
		bounds.Expand(EvaluateBezier(1.0));
		// These are the coefficients of the derivative B'(t) = quadratic*t^2 + linear*t +
		// constant; its zeros on each axis are where the curve turns in x or in y.
		Vector2 quadratic = -ControlPoints[0] * 3.0 + ControlPoints[1] * 9.0 - ControlPoints[2] * 9.0 + ControlPoints[3] * 3.0;
		Vector2 linear = ControlPoints[0] * 6.0 - ControlPoints[1] * 12.0 + ControlPoints[2] * 6.0;
		Vector2 constant = ControlPoints[1] * 3.0 - ControlPoints[0] * 3.0;
		foreach (double item in SolveQuadratic(quadratic.X, linear.X, constant.X))
		{
			// Only roots strictly inside (0,1) count; the endpoints were already added and other
			// roots lie off the curve segment.
			if (item > 0.0 && item < 1.0)
			{
				bounds.Expand(EvaluateBezier(item));
			}
		}
		foreach (double item2 in SolveQuadratic(quadratic.Y, linear.Y, constant.Y))
		{
			if (item2 > 0.0 && item2 < 1.0)
			{
				bounds.Expand(EvaluateBezier(item2));
			}
		}
	}

	public override XElement ToXml(bool includeSegment, int decimals = 5)
	{
		string text = ElementBase.HashPrefix(decimals);
		// Each control point is written through Format with the HashPrefix string; when
		// includeSegment is false the null entry is skipped by XElement, so no Seg attribute
		// appears.
		return new XElement("Linear",
			   new object[7] {
						new XAttribute("Base0X", ControlPoints[0].Format(text)),
						new XAttribute("Base1X", ControlPoints[1].Format(text)),
						new XAttribute("Base2X", ControlPoints[2].Format(text)),
						new XAttribute("Base3X", ControlPoints[3].Format(text)),
						new XAttribute("Color", depth.ToString()),
						new XAttribute("MaxSize", Weight),
						includeSegment ? new XAttribute("Seg", index.ToString()) : null
					}
		);
	}

	public override void Collect(ref List<Vector2> points, ref List<int> depths, BoundingBox2 bounds)
	{
		// Stopping at 1 - step/2 keeps floating-point drift from adding an extra segment near t =
		// 1; each pass adds both ends of one segment and a matching depth for each.
		for (double step = 0.02, t = 0.0; t < 1.0 - step / 2.0; t += step)
		{
			points.Add(EvaluateBezier(t));
			points.Add(EvaluateBezier(t + step));
			depths.Add(depth);
			depths.Add(depth);
		}
	}

	internal static CubicBezier FromXml(XElement element, int seg)
	{
		int result = 0;
		if (element.Attribute("Color") != null)
		{
			// A missing or unparsable Color leaves color 0, while a missing Base or MaxSize
			// attribute throws.
			int.TryParse(element.Attribute("Color").Value, out result);
		}
		return new CubicBezier(Vector2.Parse(element.Attribute("Base0X").Value), Vector2.Parse(element.Attribute("Base1X").Value), Vector2.Parse(element.Attribute("Base2X").Value), Vector2.Parse(element.Attribute("Base3X").Value), result, seg, double.Parse(element.Attribute("MaxSize").Value, Cultures.Numbers));
	}

	public static CubicBezier FromStrings(string[] parts)
	{
		// parts[0] is not read; fields 1 to 8 are the x,y pairs in point order, then color,
		// segment and max size, with doubles parsed using Cultures.Numbers and ints using the
		// current culture.
		Vector2 start = new Vector2(double.Parse(parts[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers));
		Vector2 control1 = new Vector2(double.Parse(parts[3], Cultures.Numbers), double.Parse(parts[4], Cultures.Numbers));
		Vector2 control2 = new Vector2(double.Parse(parts[5], Cultures.Numbers), double.Parse(parts[6], Cultures.Numbers));
		Vector2 end = new Vector2(double.Parse(parts[7], Cultures.Numbers), double.Parse(parts[8], Cultures.Numbers));
		int color = int.Parse(parts[9]);
		int seg = int.Parse(parts[10]);
		double maxsize = double.Parse(parts[11], Cultures.Numbers);
		return new CubicBezier(start, control1, control2, end, color, seg, maxsize);
	}

	public override string ToString()
	{
		List<Vector2> list = new List<Vector2>();
		List<int> list2 = new List<int>();
		Collect(ref list, ref list2, null);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < list.Count; i += 2)
		{
			// Relies on Collect adding points in pairs. Coordinates use the current culture here,
			// not Cultures.Numbers.
			stringBuilder.Append("\t\t\t" + list[i].X.ToString() + ";" + list[i].Y.ToString() + ";" + list[i + 1].X.ToString() + ";" + list[i + 1].Y.ToString() + ";");
		}
		return stringBuilder.ToString();
	}
}
