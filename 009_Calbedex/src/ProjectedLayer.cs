/*
 * Converts points between geographic coordinates and a 3D world space, using one of two engines
 * chosen at construction. The legacy engine turns latitude and longitude into Web Mercator meters
 * relative to the metrics' minimum corner. It then rotates them by the pivot angle and shifts them
 * by the maximum corner, putting height in Y. Unprojection runs those steps backwards. Otherwise a
 * RecordInfo built from the metrics is passed with the rotate delegate to GridProjector. The
 * static LoadZip parses comma-separated margin grids into ItemBuckets that record creation can
 * take.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

internal sealed partial class ProjectedLayer
{
	/// <summary>
	/// True selects the Mercator pipeline in this class; false sends every projection through
	/// record and GridProjector.
	/// </summary>
	public bool UsesLegacyEngine;

	private DocumentMetrics metrics;

	private RecordInfo record;

	private Func<double[], string, string, double[]> rotate;

	public ProjectedLayer(string metricsPath, Func<double[], string, string, double[]> rotate, ItemBuckets buckets)
	{
		// The metrics constructor reports through the out argument whether the legacy engine
		// applies, so a record is built only when it does not.
		metrics = new DocumentMetrics(metricsPath, out UsesLegacyEngine);
		this.rotate = rotate;
		if (!UsesLegacyEngine)
		{
			record = CreateRecord(metrics, buckets);
		}
	}

	public ProjectedLayer(DocumentMetrics documentMetrics, Func<double[], string, string, double[]> rotate, ItemBuckets buckets)
	{
		this.rotate = rotate;
		metrics = documentMetrics;
		// Metrics with empty primary text fall back to the legacy engine and get no record.
		UsesLegacyEngine = metrics.IsPrimaryTextEmpty();
		if (!UsesLegacyEngine)
		{
			record = CreateRecord(metrics, buckets);
		}
	}

	public ProjectedLayer(RecordInfo recordInfo, Func<double[], string, string, double[]> rotate)
	{
		record = recordInfo;
		this.rotate = rotate;
		// metrics is left null here, so all projection goes through the given record.
		UsesLegacyEngine = false;
	}

	public double GetRotation()
	{
		return metrics.GetPivotX();
	}

	private RecordInfo CreateRecord(DocumentMetrics source, ItemBuckets buckets)
	{
		string secondaryText = source.GetSecondaryText();
		string primaryText = source.GetPrimaryText();
		ProjectionKind unit = source.GetUnit();
		long? revision = source.GetRevision();
		// A revision, when present, is cast to Identifier2; otherwise the record gets no
		// identifier.
		Identifier2? identifier = revision.HasValue ? (Identifier2)revision.GetValueOrDefault() : (Identifier2?)null;
		// The flag after unit is true only when buckets were supplied.
		RecordInfo info = new RecordInfo(secondaryText, string.Empty, string.Empty, primaryText, default(Vector2), buckets, unit, buckets != null, null, identifier);
		info.ApplyProperties(source);
		return info;
	}

	public DocumentMetrics GetProjection()
	{
		return metrics;
	}

	public RecordInfo GetLayer()
	{
		return record;
	}

	public bool HasCwa()
	{
		return metrics.HasExtent();
	}

	public Vector32 ProjectPoints(double x, double y)
	{
		// Wraps the one point in a list and returns the single result; in the legacy engine its
		// height is 0.
		return ProjectPoints(new List<Vector2> { new Vector2(x, y) })[0];
	}

	public List<Vector32> ProjectPoints(List<Vector2> points)
	{
		if (UsesLegacyEngine)
		{
			return ProjectLegacy(points, null);
		}
		return ProjectWithRecord(points, null);
	}

	public List<Vector32?> ProjectOrNull(List<Vector2> points)
	{
		return ProjectOrNull(points, null);
	}

	public List<Vector32?> ProjectOrNull(List<Vector2> points, List<double?> heights)
	{
		List<Vector32> projected;
		if (UsesLegacyEngine)
		{
			projected = ProjectLegacy(points, heights);
		}
		else
		{
			projected = ProjectWithRecord(points, heights);
		}
		return projected.Select((Vector32 point) => point.IsNonFinite() ? point : (Vector32?)null).ToList();
	}

	public List<Vector2> UnprojectPoints(List<Vector32> points)
	{
		List<Vector2> result;
		if (UsesLegacyEngine)
		{
			result = UnprojectLegacy(points);
		}
		else
		{
			result = UnprojectWithRecord(points);
		}
		return result;
	}

	public List<Vector2?> UnprojectOrNull(List<Vector32> points)
	{
		List<Vector2> result;
		if (UsesLegacyEngine)
		{
			result = UnprojectLegacy(points);
		}
		else
		{
			result = UnprojectWithRecord(points);
		}
		// Points whose coordinates are not finite become null, so callers can tell failed
		// unprojections apart.
		return result.Select((Vector2 point) => point.IsFinite() ? point : (Vector2?)null).ToList();
	}

	private List<Vector32> ProjectLegacy(List<Vector2> points, List<double?> heights)
	{
		List<Vector32> result = new List<Vector32>();
		for (int i = 0; i < points.Count; i++)
		{
			Vector2 local = ToLocal(points[i]);
			// A missing list, a shorter list or a null entry each give height 0, so heights may be
			// shorter than points.
			double height = (heights == null || i >= heights.Count) ? 0d : heights[i].GetValueOrDefault();
			result.Add(ToWorld(local, height));
		}
		return result;
	}

	private List<Vector2> UnprojectLegacy(List<Vector32> points)
	{
		List<Vector2> result = new List<Vector2>();
		foreach (Vector32 point in points)
		{
			Vector2 local = FromWorld(point);
			// World Y (height) is dropped; only X and Z feed the inverse steps.
			result.Add(FromLocal(local));
		}
		return result;
	}

	private List<Vector32> ProjectWithRecord(List<Vector2> points, List<double?> heights)
	{
		return GridProjector.ProjectSamples(record, points, rotate, heights);
	}

	private List<Vector2> UnprojectWithRecord(List<Vector32> points)
	{
		return GridProjector.UnprojectSamples(record, points, rotate);
	}

	private Vector2 ToLocal(Vector2 point)
	{
		// Example: a point equal to the minimum corner maps to (0, 0) in local meters.
		Vector2 origin = ToMercatorMeters(metrics.GetMinCorner());
		return ToMercatorMeters(point) - origin;
	}

	private Vector2 FromLocal(Vector2 point)
	{
		Vector2 meters = point + ToMercatorMeters(metrics.GetMinCorner());
		return FromMercatorMeters(meters);
	}

	private Vector32 ToWorld(Vector2 point, double height)
	{
		double angle = metrics.GetPivotX();
		// A plain 2D rotation by the pivot angle, used directly as radians, followed by a shift so
		// the local origin lands on the maximum corner. World X and Z hold the plane coordinates.
		Vector2 rotated = new Vector2(point.X * Math.Cos(angle) - point.Y * Math.Sin(angle), point.X * Math.Sin(angle) + point.Y * Math.Cos(angle)) * 1d + metrics.GetMaxCorner();
		return new Vector32(rotated.X, height, rotated.Y);
	}

	private Vector2 FromWorld(Vector32 point)
	{
		// Undoes ToWorld: it subtracts the maximum corner, then rotates by the negated angle.
		Vector2 shifted = (point.XZ - metrics.GetMaxCorner()) * 1d;
		double angle = -metrics.GetPivotX();
		return new Vector2(shifted.X * Math.Cos(angle) - shifted.Y * Math.Sin(angle), shifted.X * Math.Sin(angle) + shifted.Y * Math.Cos(angle));
	}

	private Vector2 ToMercatorMeters(Vector2 point)
	{
		double scale = GetLatitudeScale();
		// 40075016.68557849 is the Earth's equatorial circumference in meters. Scaling by the
		// cosine of the origin latitude keeps distances near that latitude close to true meters.
		return ToMercator(point) * (40075016.68557849 * scale);
	}

	private Vector2 FromMercatorMeters(Vector2 point)
	{
		double scale = GetLatitudeScale();
		Vector2 unit = point * (1d / (40075016.68557849 * scale));
		return FromMercator(unit);
	}

	private double GetLatitudeScale()
	{
		// X of the minimum corner is read as latitude in degrees; for example, at 60 degrees the
		// scale is 0.5.
		return Math.Cos(metrics.GetMinCorner().X * Math.PI / 180d);
	}

	private static Vector2 ToMercator(Vector2 point)
	{
		// X is latitude and Y is longitude, in degrees. The result is unit Web Mercator, with X
		// from longitude and Y from latitude. Both are 0.5 at (0, 0), and Y shrinks going north.
		return new Vector2(point.Y / 360d + 0.5, 0.5 - Math.Log(Math.Tan((90d + point.X) * Math.PI / 360d)) / Math.PI * 0.5);
	}

	private Vector2 FromMercator(Vector2 point)
	{
		// Inverse of ToMercator; it returns (latitude, longitude) in the same order ToMercator
		// accepts.
		double latitude = Math.Atan(Math.Exp(-(point.Y - 0.5) * Math.PI / 0.5)) / (Math.PI / 360d) - 90d;
		return new Vector2(latitude, (point.X - 0.5) * 360d);
	}

	public static ItemBuckets LoadZip(byte[] data)
	{
		ItemBuckets buckets = new ItemBuckets();
		int columns = 0;
		int rows = 0;
		using (Stream stream = new MemoryStream(data))
		{
			using ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Read);
			foreach (ZipArchiveEntry entry in zipArchive.Entries)
			{
				using Stream entryStream = entry.Open();
				using StreamReader streamReader = new StreamReader(entryStream);
				// The entry with this name fills PrimaryItems. Every other entry overwrites
				// SecondaryItems, so if there are several, only the last one is kept.
				if (entry.Name == StringTable.Get(1874179473))
				{
					buckets.PrimaryItems = ReadMargins(streamReader, ref columns, ref rows);
					continue;
				}
				buckets.SecondaryItems = ReadMargins(streamReader, ref columns, ref rows);
			}
		}
		// ReadMargins resets both counters, so Index and Offset describe whichever entry was read
		// last.
		buckets.Index = columns;
		buckets.Offset = rows;
		return buckets;
	}

	private static List<Margins> ReadMargins(StreamReader reader, ref int columns, ref int rows)
	{
		List<Margins> result = new List<Margins>();
		rows = 0;
		columns = 0;
		while (reader.Peek() >= 0)
		{
			string line = reader.ReadLine();
			// Blank lines are skipped and not counted as rows.
			if (line == string.Empty)
			{
				continue;
			}
			string[] parts = line.Split(new char[] { ',' });
			int count = parts.Length;
			// Each group of four values becomes one Margins, in top, right, bottom, left order. A
			// field count not divisible by four throws IndexOutOfRangeException. Example: a line
			// of eight numbers adds two Margins and sets columns to 2.
			for (int i = 0; count > i; i += 4)
			{
				Margins margins = new Margins();
				margins.Top = double.Parse(parts[i], CultureInfo.InvariantCulture);
				margins.Right = double.Parse(parts[i + 1], CultureInfo.InvariantCulture);
				margins.Bottom = double.Parse(parts[i + 2], CultureInfo.InvariantCulture);
				margins.Left = double.Parse(parts[i + 3], CultureInfo.InvariantCulture);
				result.Add(margins);
			}
			// columns keeps only the width of the last non-empty line.
			columns = count / 4;
			rows++;
		}
		return result;
	}

	public Vector2 SwapAxes(Vector2 point)
	{
		// Without a record there is no axis order to apply, so the point is returned unchanged.
		if (record == null)
		{
			return point;
		}
		switch (record.Status)
		{
			// Unlisted kinds are handled like Local and left unchanged; only the two swapped kinds
			// exchange X and Y.
			default:
				goto case ProjectionKind.Local;
			case ProjectionKind.GeographicSwapped:
				return new Vector2(point.Y, point.X);
			case ProjectionKind.Geographic:
				return new Vector2(point.X, point.Y);
			case ProjectionKind.ProjectedSwapped:
				return new Vector2(point.Y, point.X);
			case ProjectionKind.Projected:
				return new Vector2(point.X, point.Y);
			case ProjectionKind.Local:
				return new Vector2(point.X, point.Y);
		}
	}
}
