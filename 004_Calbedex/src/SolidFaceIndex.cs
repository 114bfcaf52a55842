/*
 * Builds text descriptions of cylinder-based solids, grouped under a numeric key. Register
 * describes each solid and appends the result to that key's list. A null list marks a key as
 * invalid, and Register then ignores it from then on. GetFaceKey joins a key's descriptions into
 * one string. Describe first tries a fixed seven-face shape and otherwise falls back to a general
 * check. Each cylinder becomes its two axis endpoints and radius in meters, with axes reordered
 * and an offset added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RevitDB = Autodesk.Revit.DB;

public sealed class SolidFaceIndex {
	private RevitDB.XYZ offset;

	/// <summary>
	/// Counts the exceptions caught in Register.
	/// </summary>
	public int failureCount;

	private Dictionary<long, List<string>> faces = new Dictionary<long, List<string>>();

	public SolidFaceIndex(RevitDB.XYZ offsetPoint) {
		offset = offsetPoint ?? RevitDB.XYZ.Zero;
	}

	public void Register(long key, RevitDB.Solid solid, RevitDB.Transform transform) {
		try {
			List<string> existing;
			// A null value means the key was invalidated, so later solids for it are dropped.
			if (faces.TryGetValue(key, out existing) && existing == null) {
				return;
			}

			List<string> descriptions = Describe(solid, transform);
			// One solid that cannot be described invalidates the whole key, discarding
			// descriptions already added for it.
			if (descriptions == null) {
				Invalidate(key);
				return;
			}

			if (existing == null) {
				faces.Add(key, descriptions);
			} else {
				existing.AddRange(descriptions);
			}
		} catch {
			failureCount++;
			Invalidate(key);
		}
	}

	public void Invalidate(long key) {
		faces[key] = null;
	}

	public string GetFaceKey(long key) {
		List<string> descriptions;
		// Returns null both for unknown keys and for invalidated keys.
		if (!faces.TryGetValue(key, out descriptions) || descriptions == null) {
			return null;
		}

		return string.Join(StringTable.Get(-1170385483), descriptions);
	}

	private List<string> Describe(RevitDB.Solid solid, RevitDB.Transform transform) {
		List<string> descriptions = DescribeSimple(solid, transform);
		if (descriptions == null) {
			descriptions = DescribeComplex(solid, transform);
		}

		return descriptions;
	}

	private List<string> DescribeSimple(RevitDB.Solid solid, RevitDB.Transform transform) {
		// Accepts exactly seven faces: four cylindrical and three planar. The cylinders are
		// deduplicated by origin with IsAlmostEqualTo and must collapse to exactly two distinct
		// origins, such as two pairs.
		if (solid.Faces.Size != 7) {
			return null;
		}

		List<RevitDB.CylindricalFace> cylinders = solid.Faces.OfType<RevitDB.CylindricalFace>().ToList();
		List<RevitDB.PlanarFace> planars = solid.Faces.OfType<RevitDB.PlanarFace>().ToList();
		if (cylinders.Count != 4 || planars.Count != 3) {
			return null;
		}

		List<RevitDB.CylindricalFace> distinct = new List<RevitDB.CylindricalFace>();
		foreach (RevitDB.CylindricalFace cylinder in cylinders) {
			if (!distinct.Any(d => d.Origin.IsAlmostEqualTo(cylinder.Origin))) {
				distinct.Add(cylinder);
			}
		}

		if (distinct.Count != 2) {
			return null;
		}

		return distinct.Select(f => FormatCylinder(f, transform)).ToList();
	}

	private string FormatCylinder(RevitDB.CylindricalFace face, RevitDB.Transform transform) {
		RevitDB.BoundingBoxUV bounds = face.GetBoundingBox();
		// The V bounds of the face are used as parameters along Axis, so the endpoints are Origin
		// plus Axis times each bound.
		double startParam = bounds.Min.V;
		double endParam = bounds.Max.V;
		RevitDB.XYZ start = UnitConverter.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * startParam));
		RevitDB.XYZ end = UnitConverter.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * endParam));
		// The radius vector is transformed as a vector, so a transform with translation keeps its
		// length.
		double radius = UnitConverter.FeetToMeters(transform.OfVector(face.get_Radius(0)).GetLength());
		// Output x,y,z come from input Y,Z,X, and the offset is then added in meters. For example,
		// (1,2,3) with a zero offset becomes (2,3,1).
		RevitDB.XYZ p0 = new RevitDB.XYZ(start.Y, start.Z, start.X) + offset;
		RevitDB.XYZ p1 = new RevitDB.XYZ(end.Y, end.Z, end.X) + offset;
		// Seven invariant-culture numbers in order: start x,y,z, end x,y,z, radius.
		return string.Join(StringTable.Get(-1170372156), new string[] {
			p0.X.ToString(CultureInfo.InvariantCulture),
			p0.Y.ToString(CultureInfo.InvariantCulture),
			p0.Z.ToString(CultureInfo.InvariantCulture),
			p1.X.ToString(CultureInfo.InvariantCulture),
			p1.Y.ToString(CultureInfo.InvariantCulture),
			p1.Z.ToString(CultureInfo.InvariantCulture),
			radius.ToString(CultureInfo.InvariantCulture)
		});
	}

	private List<string> DescribeComplex(RevitDB.Solid solid, RevitDB.Transform transform) {
		List<RevitDB.XYZ> planeOrigins = new List<RevitDB.XYZ>();
		List<double> radii = new List<double>();
		List<RevitDB.CylindricalFace> cylinders = new List<RevitDB.CylindricalFace>();
		try {
			// Any face that is neither planar nor cylindrical, or any exception, makes the whole
			// result null, which leads Register to invalidate the key.
			foreach (RevitDB.Face face in solid.Faces) {
				try {
					if (face is RevitDB.PlanarFace planar) {
						planeOrigins.Add(UnitConverter.FeetToMeters(transform.OfPoint(planar.Origin)));
					} else if (face is RevitDB.CylindricalFace cylinder) {
						cylinders.Add(cylinder);
						radii.Add(UnitConverter.FeetToMeters(transform.OfVector(cylinder.get_Radius(0))).GetLength());
					} else {
						return null;
					}
				} catch (Exception) {
					return null;
				}
			}
		} catch (Exception) {
			return null;
		}

		// Requires exactly two planar faces. ReferenceEquals compares object identity, not
		// coordinates.
		if (planeOrigins.Count != 2 || ReferenceEquals(planeOrigins[0], planeOrigins[1])) {
			return null;
		}

		// Every radius must be within 1e-05 meters of the first. For example, 0.05 and 0.050004
		// pass, while 0.05 and 0.06 fail. At least one cylinder is required.
		double tolerance = 1e-05;
		if (radii.Count == 0 || !radii.Aggregate(true, (acc, r) => acc && Math.Abs(radii[0] - r) < tolerance)) {
			return null;
		}

		// Unlike DescribeSimple, this path does not limit how many distinct origins there are;
		// each one yields one description.
		List<RevitDB.CylindricalFace> distinct = new List<RevitDB.CylindricalFace>();
		foreach (RevitDB.CylindricalFace cylinder in cylinders) {
			if (!distinct.Any(d => d.Origin.IsAlmostEqualTo(cylinder.Origin))) {
				distinct.Add(cylinder);
			}
		}

		return distinct.Select(f => FormatCylinder(f, transform)).ToList();
	}
}
