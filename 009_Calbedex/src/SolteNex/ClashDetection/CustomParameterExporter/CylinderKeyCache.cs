/*
 * Builds text keys describing cylinders found in Revit solids, caches them per element, and
 * returns them joined as one string. Record calls BuildKeys, which first tries a seven-face shape
 * (four cylindrical and three planar faces) and then falls back to a solid made only of planar and
 * cylindrical faces. FormatCylinder writes each cylinder as two end points and a radius in meters,
 * with axes reordered and the offset added. A null list stored for an element marks it
 * invalidated: later Record calls skip it, and Lookup returns null for it.
 */
global using SolteNex.ClashDetection.CustomParameterExporter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolteNex.ClashDetection.CustomParameterExporter;

public sealed class CylinderKeyCache
{
	/// <summary>
	/// A null value means the element was invalidated, which is different from the element being
	/// absent.
	/// </summary>
	private Dictionary<long, List<string>> keysByElement = new Dictionary<long, List<string>>();

	private XYZ offset;

	public int FailureCount;

	public CylinderKeyCache(XYZ offset)
	{
		this.offset = offset ?? XYZ.Zero;
	}

	public void Record(long elementId, Solid solid, Transform transform)
	{
		try
		{
			// Once an element is invalidated it stays that way, and later solids for it are
			// ignored.
			if (keysByElement.TryGetValue(elementId, out var existing) && existing == null)
			{
				return;
			}
			List<string> keys = BuildKeys(solid, transform);
			if (keys != null)
			{
				if (existing == null)
				{
					keysByElement.Add(elementId, keys);
				}
				else
				{
					// Keys from several solids of the same element accumulate in one list.
					existing.AddRange(keys);
				}
			}
			else
			{
				Invalidate(elementId);
			}
		}
		catch
		{
			// Any exception counts as a failure and poisons the element's entry.
			FailureCount++;
			Invalidate(elementId);
		}
	}

	public void Invalidate(long elementId)
	{
		keysByElement[elementId] = null;
	}

	public string Lookup(long elementId)
	{
		if (keysByElement.TryGetValue(elementId, out var value) && value != null)
		{
			// Each key is seven ";"-separated numbers, and keys are separated by "|".
			return string.Join("|", value);
		}
		return null;
	}

	private List<string> BuildKeys(Solid solid, Transform transform)
	{
		return BuildFromSevenFaceSolid(solid, transform) ?? BuildFromCylinderSolid(solid, transform);
	}

	private List<string> BuildFromSevenFaceSolid(Solid solid, Transform transform)
	{
		if (solid.Faces.Size != 7)
		{
			return null;
		}
		List<CylindricalFace> cylinders = solid.Faces.OfType<CylindricalFace>().ToList();
		List<PlanarFace> planes = solid.Faces.OfType<PlanarFace>().ToList();
		if (cylinders.Count != 4 || planes.Count != 3)
		{
			return null;
		}
		List<CylindricalFace> list = new List<CylindricalFace>();
		foreach (CylindricalFace edge in cylinders)
		{
			// Faces whose origins are almost equal count as one cylinder, and exactly two distinct
			// origins are required.
			if (!list.Any((CylindricalFace other) => edge.Origin.IsAlmostEqualTo(other.Origin)))
			{
				list.Add(edge);
			}
		}
		if (list.Count != 2)
		{
			return null;
		}
		return list.Select((CylindricalFace face) => FormatCylinder(face, transform)).ToList();
	}

	private string FormatCylinder(CylindricalFace face, Transform transform)
	{
		BoundingBoxUV boundingBox = face.GetBoundingBox();
		// The code uses the V range of the face's bounding box as the extent along the axis,
		// giving end points origin + axis * V.
		double num = boundingBox.Min[1];
		double max = boundingBox.Max[1];
		double num2 = UnitConversion.FeetToMeters(transform.OfVector(face.get_Radius(0)).GetLength());
		XYZ pt = UnitConversion.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * num));
		XYZ pt2 = UnitConversion.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * max));
		// Coordinates are rotated from (x, y, z) to (y, z, x) before the offset is added, so (1,
		// 2, 3) with a zero offset becomes (2, 3, 1).
		XYZ xYZ = new XYZ(pt.Y, pt.Z, pt.X) + offset;
		XYZ xYZ2 = new XYZ(pt2.Y, pt2.Z, pt2.X) + offset;
		return string.Join(";", new string[7]
		{
			xYZ.X.ToString(CultureInfo.InvariantCulture),
			xYZ.Y.ToString(CultureInfo.InvariantCulture),
			xYZ.Z.ToString(CultureInfo.InvariantCulture),
			xYZ2.X.ToString(CultureInfo.InvariantCulture),
			xYZ2.Y.ToString(CultureInfo.InvariantCulture),
			xYZ2.Z.ToString(CultureInfo.InvariantCulture),
			num2.ToString(CultureInfo.InvariantCulture)
		});
	}

	private List<string> BuildFromCylinderSolid(Solid solid, Transform transform)
	{
		List<XYZ> planeOrigins = new List<XYZ>();
		List<double> radii = new List<double>();
		List<CylindricalFace> cylinders = new List<CylindricalFace>();
		try
		{
			foreach (Face face in solid.Faces)
			{
				try
				{
					if (face is PlanarFace planarFace)
					{
						planeOrigins.Add(UnitConversion.FeetToMeters(transform.OfPoint(planarFace.Origin)));
					}
					else
					{
						if (!(face is CylindricalFace cylindricalFace))
						{
							// A face that is neither planar nor cylindrical rejects the whole
							// solid.
							return null;
						}
						cylinders.Add(cylindricalFace);
						radii.Add(UnitConversion.FeetToMeters(transform.OfVector(cylindricalFace.get_Radius(0))).GetLength());
					}
				}
				catch (Exception)
				{
					return null;
				}
			}
		}
		catch (Exception)
		{
			return null;
		}
		// Requires exactly two planar faces whose origins differ.
		if (planeOrigins.Count != 2 || planeOrigins[0] == planeOrigins[1])
		{
			return null;
		}
		double tolerance = 1E-05;
		// Every radius must be within 1E-05 of the first radius; otherwise the solid is rejected.
		if (radii.Count == 0 || !radii.Aggregate(seed: true, (bool match, double radius) => match && Math.Abs(radii[0] - radius) < tolerance))
		{
			return null;
		}
		List<CylindricalFace> list = new List<CylindricalFace>();
		foreach (CylindricalFace edge in cylinders)
		{
			if (!list.Any((CylindricalFace other) => edge.Origin.IsAlmostEqualTo(other.Origin)))
			{
				list.Add(edge);
			}
		}
		return list.Select((CylindricalFace face) => FormatCylinder(face, transform)).ToList();
	}
}
