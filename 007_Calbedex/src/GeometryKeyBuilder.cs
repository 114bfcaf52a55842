/*
 * Builds text keys from solid geometry, grouping results under a long value that AddSolid
 * receives. For each solid, Calculate first tries a strict seven-face shape and then a general
 * planar-and-cylindrical extrusion check. Each one yields one description per distinct cylinder
 * origin: two axis end points and a radius, converted from feet to meters, with axes reordered and
 * the offset added. A solid that cannot be described, or that throws, marks its whole group as
 * null, so later solids in that group are ignored and BuildKey returns null for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class GeometryKeyBuilder
{
	private readonly XYZ _offset;
	/// <summary>
	/// Counts the exceptions caught by AddSolid, one per failed call.
	/// </summary>
	public int failureCount;
	/// <summary>
	/// A key that is absent means the group has not been seen yet, and a key mapped to null means
	/// the group has failed for good.
	/// </summary>
	private readonly Dictionary<long, List<string>> _keys = new Dictionary<long, List<string>>();

	public GeometryKeyBuilder(XYZ transform)
	{
		// A null offset becomes XYZ.Zero, so CreateFaceDescription can always add it.
		_offset = transform ?? XYZ.Zero;
	}

	public void AddSolid(long byteLength, Solid solid, Transform transform)
	{
		try
		{
			// o is null both when the key is absent and when the group has failed, and only the
			// TryGetValue result tells these cases apart.
			if (_keys.TryGetValue(byteLength, out var o) && o == null)
			{
				return;
			}
			var values = Calculate(solid, transform);
			if (values == null)
			{
				// Marks the whole group as failed, which also discards descriptions already
				// gathered from earlier solids in it.
				ClearEntry(byteLength);
				return;
			}
			// o is null here only when the key was absent, so the first solid creates the entry
			// and later ones append to it.
			if (o == null)
			{
				_keys.Add(byteLength, values);
			}
			else
			{
				o.AddRange(values);
			}
		}
		catch
		{
			failureCount++;
			ClearEntry(byteLength);
		}
	}

	public void ClearEntry(long byteLength)
	{
		_keys[byteLength] = null;
	}

	public string BuildKey(long byteLength)
	{
		// Returns null for a group that is unknown or has failed, and otherwise joins every
		// description with a separator string loaded from resources.
		if (_keys.TryGetValue(byteLength, out var result) && result != null) return string.Join(ResourceStringLoader.LookupString(1372579188), result);
		return null;
	}

	private List<string> Calculate(Solid solid, Transform transform)
	{
		List<string> list = CalculateForSquaredSteelProfilesWithHoleAtEndsOnLeftOrRightSide(solid, transform);
		if (list == null)
		{
			list = CalculateExtrusionSolidGeometryHash(solid, transform);
		}
		return list;
	}

	private List<string> CalculateForSquaredSteelProfilesWithHoleAtEndsOnLeftOrRightSide(Solid solid, Transform transform)
	{
		// The shape must have exactly seven faces, four cylindrical and three planar.
		if (solid.Faces.Size != 7)
		{
			return null;
		}
		var cylindricalFacesList = solid.Faces.OfType<CylindricalFace>().ToList();
		var planarFacesList = solid.Faces.OfType<PlanarFace>().ToList();
		if (cylindricalFacesList.Count != 4 || planarFacesList.Count != 3)
		{
			return null;
		}
		// Faces whose origins are almost equal are treated as one, so four cylindrical faces that
		// form two coincident pairs reduce to two, which is the only count accepted.
		var cylindricalFacesWithDistinctOrigins = new List<CylindricalFace>();
		foreach (var face in cylindricalFacesList)
		{
			if (!cylindricalFacesWithDistinctOrigins.Any(e => face.Origin.IsAlmostEqualTo(e.Origin)))
			{
				cylindricalFacesWithDistinctOrigins.Add(face);
			}
		}
		if (cylindricalFacesWithDistinctOrigins.Count != 2)
		{
			return null;
		}
		return cylindricalFacesWithDistinctOrigins.Select(e => CreateFaceDescription(e, transform)).ToList();
	}

	private string CreateFaceDescription(CylindricalFace face, Transform transform)
	{
		var axisBoundingBoxUv = face.GetBoundingBox();
		// The V range of the face's UV bounding box serves as the start and end distances along
		// Axis from Origin.
		var start = axisBoundingBoxUv.Min[1];
		var num = axisBoundingBoxUv.Max[1];
		var xyzToTransform = UnitConversion.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * start));
		var xyzToTransform2 = UnitConversion.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * num));
		var radius = UnitConversion.FeetToMeters(transform.OfVector(face.get_Radius(0)).GetLength());
		// Components are rotated so that (x, y, z) becomes (y, z, x), for example (1, 2, 3)
		// becomes (2, 3, 1), and then the offset is added without unit conversion.
		var xyz3 = new XYZ(xyzToTransform.Y, xyzToTransform.Z, xyzToTransform.X) + _offset;
		var xyz4 = new XYZ(xyzToTransform2.Y, xyzToTransform2.Z, xyzToTransform2.X) + _offset;
		// Invariant culture keeps the decimal separator fixed whatever the machine locale, so the
		// seven joined numbers stay comparable.
		return string.Join(ResourceStringLoader.LookupString(1372535064), xyz3.X.ToString(CultureInfo.InvariantCulture), xyz3.Y.ToString(CultureInfo.InvariantCulture), xyz3.Z.ToString(CultureInfo.InvariantCulture), xyz4.X.ToString(CultureInfo.InvariantCulture), xyz4.Y.ToString(CultureInfo.InvariantCulture), xyz4.Z.ToString(CultureInfo.InvariantCulture), radius.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Accepts only planar and cylindrical faces, and any other face type or any exception returns
	/// null.
	/// </summary>
	private List<string> CalculateExtrusionSolidGeometryHash(Solid solid, Transform transform)
	{
		var startPoints = new List<XYZ>();
		var radii = new List<double>();
		var circularFaces = new List<CylindricalFace>();
		try
		{
			foreach (Face face in solid.Faces)
			{
				try
				{
					if (face is PlanarFace)
					{
						var planarFace = face as PlanarFace;
						startPoints.Add(UnitConversion.FeetToMeters(transform.OfPoint(planarFace.Origin)));
					}
					else if (face is CylindricalFace cylindricalFace)
					{
						circularFaces.Add(cylindricalFace);
						radii.Add(UnitConversion.FeetToMeters(transform.OfVector(cylindricalFace.get_Radius(0))).GetLength());
					}
					else
					{
						return null;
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
		// Exactly two planar faces are required, and ReferenceEquals compares object identity
		// rather than coordinates.
		if (startPoints.Count != 2 || ReferenceEquals(startPoints[0], startPoints[1]))
		{
			return null;
		}
		var tolerance = 1E-05;
		// At least one cylindrical face is needed, and every radius must lie within 1e-5 of the
		// first, so 0.05 and 0.050004 pass while 0.05 and 0.06 fail.
		if (radii.Count == 0 || !radii.Aggregate(true, (e, o) => e && Math.Abs(radii[0] - o) < tolerance))
		{
			return null;
		}
		// Keeps one face per almost-equal origin, as in the seven-face check.
		var capFaces = new List<CylindricalFace>();
		foreach (var face in circularFaces)
		{
			if (!capFaces.Any(e => face.Origin.IsAlmostEqualTo(e.Origin)))
			{
				capFaces.Add(face);
			}
		}
		return capFaces.Select(e => CreateFaceDescription(e, transform)).ToList();
	}
}
