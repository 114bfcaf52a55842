/*
 * Turns drawing files into Feature objects and combines them by layer. ReadFeatures parses the
 * converter's line-based text stream into features that carry an optional position, key/value
 * attributes, closed outlines in the paths list and, optionally, open outlines in the holes list.
 * The Load methods call it once per layer and then run helpers that change the shared lists in
 * place: tag layers, attach inner rings, match labels to areas, subtract cutters and group nested
 * rings. Because of that, the order of calls matters. SaveXml writes the result. A list type with
 * a ToString, an XElement validator and an archive uploader follow.
 */
using System;
using System.Linq;
using FluentValidation;

internal sealed class ShapeFile
{
	/// <summary>
	/// Adds the attribute to each feature that has no attribute with that key yet; a feature that
	/// already has one keeps its value, even if that value names another layer.
	/// </summary>
	private static void AddLayerAttribute(System.Collections.Generic.List<Feature> features, string layer)
	{
		Feature feature = default(Feature);
		bool flag = default(bool);
		foreach (Feature item in features)
		{
			feature = item;
			flag = false;
			foreach (KeyValue attribute in feature.GetAttributes())
			{
				if (attribute.Key == StringResolver.Resolve(539550171))
				{
					flag = true;
				}
			}
			if (!flag)
			{
				feature.GetAttributes().Add(new KeyValue(StringResolver.Resolve(539550171), layer));
			}
		}
	}

	/// <summary>
	/// Matches each positioned feature to the first area that contains its position, appends that
	/// area's paths to the feature, and removes the area so no area is used twice. The removal runs
	/// after the inner loop, because removing during enumeration would throw.
	/// </summary>
	private static void MergeByPosition(System.Collections.Generic.List<Feature> features, System.Collections.Generic.List<Feature> areas, bool addUnmatched)
	{
		Feature feature = default(Feature);
		Feature match = default(Feature);
		foreach (Feature item in features)
		{
			feature = item;
			if (!feature.Position.HasValue)
			{
				continue;
			}
			match = null;
			foreach (Feature area in areas)
			{
				bool flag = true;
				foreach (System.Collections.Generic.List<Point2D> path in area.GetPaths())
				{
					bool counterClockwise = GeometryUtils.IsCounterClockwise(path);
					bool inside = GeometryUtils.IsPointInsideByRayCast(feature.Position.Value, path);
					// An area matches when the point is inside every counterclockwise path and
					// outside every clockwise one. For example, a point inside both an outer
					// counterclockwise ring and its clockwise inner ring fails on the inner ring,
					// so it does not match. An area with no paths keeps flag true and matches any
					// point.
					flag = flag && (counterClockwise ? inside : (!inside));
				}
				if (flag)
				{
					match = area;
					feature.GetPaths().AddRange(area.GetPaths());
					break;
				}
			}
			if (match != null)
			{
				areas.Remove(match);
			}
		}

		// Leftover areas become new features with no position or attributes; their point lists are
		// shared with the area, not copied.
		if (!addUnmatched)
		{
			return;
		}
		foreach (Feature area in areas)
		{
			Feature added = new Feature();
			added.GetPaths().AddRange(area.GetPaths());
			added.GetHoles().AddRange(area.GetHoles());
			features.Add(added);
		}
	}

	/// <summary>
	/// Tests only the vertices of inner against outer, so an empty inner list counts as contained.
	/// </summary>
	private static bool ContainsAll(System.Collections.Generic.List<Point2D> outer, System.Collections.Generic.List<Point2D> inner)
	{
		foreach (Point2D item in inner)
		{
			if (!GeometryUtils.IsPointInsideByRayCast(item, outer))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sorts rings by nesting depth using only each feature's first path. For rings A ⊃ B ⊃ C: the
	/// first pass keeps A because no ring contains it, and removes it from features. The second
	/// pass finds C inside B and adds it to Results. Only B stays in features, and AttachHoles then
	/// adds B to A as a hole. Result: [A with hole B, C]. A feature with no paths or an empty first
	/// path never enters Results.
	/// </summary>
	private static System.Collections.Generic.List<Feature> GroupNested(System.Collections.Generic.List<Feature> features, bool addUnmatched)
	{
		Feature feature = default(Feature);
		Collector collector = new Collector();
		collector.Results = new System.Collections.Generic.List<Feature>();
		foreach (Feature item in features)
		{
			feature = item;
			if (feature.GetPaths().Count == 0)
			{
				continue;
			}
			if (feature.GetPaths()[0].Count != 0)
			{
				bool flag = false;
				foreach (Feature other in features)
				{
					if (other.GetPaths().Count != 0 && other.GetPaths()[0].Count != 0 && feature != other && ContainsAll(other.GetPaths()[0], feature.GetPaths()[0]))
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					collector.Results.Add(feature);
				}
			}
		}
		features.RemoveAll(new System.Predicate<Feature>(collector.IsInResults));
		foreach (Feature item in features)
		{
			if (item.GetPaths().Count != 0 && item.GetPaths()[0].Count != 0)
			{
				foreach (Feature other in features)
				{
					if (other.GetPaths().Count != 0 && other.GetPaths()[0].Count != 0 && item != other && ContainsAll(other.GetPaths()[0], item.GetPaths()[0]))
					{
						collector.Results.Add(item);
						break;
					}
				}
			}
		}
		// After this removal, features holds only the rings that lie directly inside a top-level
		// ring; these are passed on as holes.
		features.RemoveAll(new System.Predicate<Feature>(collector.IsInExcluded));
		AttachHoles(collector.Results, features, addUnmatched);
		return collector.Results;
	}

	/// <summary>
	/// First drops repeated holes, then attaches each remaining hole path to the first target path
	/// that contains the hole's first point. With addUnmatched set, a path that no target contains
	/// becomes a feature of its own. Because such features are appended to targets, later holes can
	/// attach to them.
	/// </summary>
	private static void AttachHoles(System.Collections.Generic.List<Feature> targets, System.Collections.Generic.List<Feature> holes, bool addUnmatched)
	{
		Feature hole = default(Feature);
		bool flag = default(bool);
		System.Collections.Generic.List<Feature> list = new System.Collections.Generic.List<Feature>();
		foreach (Feature item in holes)
		{
			hole = item;
			flag = false;
			if (hole.GetPaths().Count == 0)
			{
				continue;
			}
			foreach (Feature unique in list)
			{
				// A hole counts as a repeat only when its first path has exactly the same
				// bounding-box center and the same area as an earlier kept hole, compared as
				// doubles. Kept holes always have at least one path, so index 0 is valid.
				PolygonShape shape = new PolygonShape(hole.GetPaths()[0]);
				PolygonShape otherShape = new PolygonShape(unique.GetPaths()[0]);
				if (shape.GetBounds().GetCenter() == otherShape.GetBounds().GetCenter() && shape.ComputeArea() == otherShape.ComputeArea())
				{
					flag = true;
				}
			}
			if (!flag)
			{
				list.Add(hole);
			}
		}
		foreach (Feature unique in list)
		{
			foreach (System.Collections.Generic.List<Point2D> path in unique.GetPaths())
			{
				if (path.Count <= 0)
				{
					continue;
				}
				bool attached = false;
				foreach (Feature target in targets)
				{
					foreach (System.Collections.Generic.List<Point2D> targetPath in target.GetPaths())
					{
						if (GeometryUtils.IsPointInsideByRayCast(path[0], targetPath))
						{
							// The path is reversed in place, so the hole feature's own list is
							// changed as well. The flipped orientation is what makes
							// MergeByPosition treat the path as excluded area.
							path.Reverse();
							target.GetPaths().Add(path);
							attached = true;
							break;
						}
					}
					if (attached)
					{
						break;
					}
				}
				if (attached || !addUnmatched)
				{
					continue;
				}
				path.Reverse();
				Feature added = new Feature();
				added.GetPaths().Add(path);
				targets.Add(added);
			}
		}
	}

	/// <summary>
	/// Makes one single-path feature per path and one single-hole feature per hole entry. Each copy
	/// gets references to the parent's KeyValue objects, so editing a Value on one copy changes it
	/// on all of them. Position is not carried over.
	/// </summary>
	private static System.Collections.Generic.List<Feature> SplitPaths(System.Collections.Generic.List<Feature> features)
	{
		Feature feature = default(Feature);
		System.Collections.Generic.List<Feature> list = new System.Collections.Generic.List<Feature>();
		foreach (Feature item in features)
		{
			feature = item;
			foreach (System.Collections.Generic.List<Point2D> path in feature.GetPaths())
			{
				Feature single = new Feature();
				single.GetAttributes().AddRange(feature.GetAttributes());
				single.GetPaths().Add(path);
				list.Add(single);
			}
			foreach (System.Collections.Generic.List<Point2D> hole in feature.GetHoles())
			{
				Feature single = new Feature();
				single.GetAttributes().AddRange(feature.GetAttributes());
				single.GetHoles().Add(hole);
				list.Add(single);
			}
		}
		return list;
	}

	/// <summary>
	/// Grows the box point by point with Include; an empty list returns a fresh Bounds without any
	/// points included.
	/// </summary>
	private static Bounds GetBounds(System.Collections.Generic.List<Point2D> points)
	{
		Point2D point = default(Point2D);
		Bounds bounds = new Bounds();
		foreach (Point2D item in points)
		{
			point = item;
			bounds.Include(point);
		}
		return bounds;
	}

	/// <summary>
	/// Runs every feature's paths through Subtract once for each path of each cutter, then replaces
	/// the contents of the feature's list. The list instance itself is kept. Holes are left as they
	/// are.
	/// </summary>
	private static void CutOut(System.Collections.Generic.List<Feature> features, System.Collections.Generic.List<Feature> cutters)
	{
		Feature feature = default(Feature);
		System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> paths;
		if (cutters.Count == 0)
		{
			return;
		}
		foreach (Feature item in features)
		{
			feature = item;
			paths = new System.Collections.Generic.List<System.Collections.Generic.List<Point2D>>(feature.GetPaths());
			foreach (Feature cutter in cutters)
			{
				foreach (System.Collections.Generic.List<Point2D> cutPath in cutter.GetPaths())
				{
					paths = Subtract(paths, cutPath);
				}
			}
			feature.GetPaths().RemoveAll((System.Collections.Generic.List<Point2D> path) => true);
			feature.GetPaths().AddRange(paths);
		}
	}

	/// <summary>
	/// Axis-aligned box test: two boxes overlap on an axis when twice the distance between centers
	/// is less than the sum of their sizes. Example: centers 0 and 5 with widths 4 and 6 give 10
	/// &lt; 10, which is false, so boxes that only touch do not overlap.
	/// </summary>
	private static bool Overlaps(Bounds a, Bounds b)
	{
		if (Math.Abs(a.GetCenter().X - b.GetCenter().X) * 2.0 < a.GetSize().X + b.GetSize().X)
		{
			return Math.Abs(a.GetCenter().Y - b.GetCenter().Y) * 2.0 < a.GetSize().Y + b.GetSize().Y;
		}
		return false;
	}

	/// <summary>
	/// A path whose bounding box misses the cutter's box passes through unchanged. An overlapping
	/// path is replaced by every polygon of the Difference result, which may be zero, one or
	/// several polygons.
	/// </summary>
	private static System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> Subtract(System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> paths, System.Collections.Generic.List<Point2D> cutter)
	{
		System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> list = new System.Collections.Generic.List<System.Collections.Generic.List<Point2D>>();
		Bounds cutterBounds = GetBounds(cutter);
		foreach (System.Collections.Generic.List<Point2D> item in paths)
		{
			if (Overlaps(GetBounds(item), cutterBounds))
			{
				PolygonSet polygon = new PolygonSet(item);
				PolygonSet cutterPolygon = new PolygonSet(cutter);
				PolygonSet difference = cutterPolygon.Difference(polygon, 0, false, 8);
				for (int i = 0; i < difference.PolygonCount(); i++)
				{
					list.Add(difference.GetPolygon(i).GetVertices());
				}
			}
			else
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Label features are read with positions and attributes and tagged with the label layer. Area
	/// outlines are split, get their holes attached, and are then merged into the labels by label
	/// position. Attaching before merging matters, because MergeByPosition relies on the reversed
	/// hole paths. Cut and secondary layers are applied only when they are named; secondary
	/// features are grouped by nesting and appended to the list.
	/// </summary>
	public static System.Collections.Generic.List<Feature> LoadFeaturesWithLabels(string path, string secondaryLayer, string areaLayer, string labelLayer, string holeLayer, string cutLayer, bool includeOpen)
	{
		System.Collections.Generic.List<Feature> list = ReadFeatures(path, labelLayer, false, includeOpen, false);
		AddLayerAttribute(list, labelLayer);
		System.Collections.Generic.List<Feature> list2 = SplitPaths(ReadFeatures(path, areaLayer, !includeOpen, includeOpen, false));
		System.Collections.Generic.List<Feature> list3 = ReadFeatures(path, holeLayer, true, false, false);
		AttachHoles(list2, list3, includeOpen);
		MergeByPosition(list, list2, includeOpen);
		if (cutLayer != null)
		{
			System.Collections.Generic.List<Feature> cutters = ReadFeatures(path, cutLayer, false, includeOpen, false);
			CutOut(list, cutters);
		}
		if (secondaryLayer != null)
		{
			System.Collections.Generic.List<Feature> list4 = SplitPaths(ReadFeatures(path, secondaryLayer, !includeOpen, includeOpen, false));
			list4 = GroupNested(list4, false);
			AddLayerAttribute(list4, secondaryLayer);
			list.AddRange(list4);
		}
		return list;
	}

	/// <summary>
	/// Builds two groups, each optionally extended by an extra layer, and groups each one by
	/// nesting on its own. The tag is added after the extra layer's features have been merged in,
	/// so they carry the main layer's name. Only the first group's reads receive the flatten flag.
	/// </summary>
	public static System.Collections.Generic.List<Feature> LoadFeatureGroups(string path, string firstLayer, string secondLayer, bool flatten, string firstExtraLayer, string secondExtraLayer)
	{
		System.Collections.Generic.List<Feature> list = SplitPaths(ReadFeatures(path, firstLayer, true, false, flatten));
		if (!string.IsNullOrEmpty(firstExtraLayer))
		{
			list.AddRange(SplitPaths(ReadFeatures(path, firstExtraLayer, true, false, flatten)));
		}
		list = GroupNested(list, false);
		AddLayerAttribute(list, firstLayer);
		System.Collections.Generic.List<Feature> list2 = SplitPaths(ReadFeatures(path, secondLayer, true, false, false));
		if (!string.IsNullOrEmpty(secondExtraLayer))
		{
			list2.AddRange(SplitPaths(ReadFeatures(path, secondExtraLayer, true, false, false)));
		}
		list2 = GroupNested(list2, false);
		AddLayerAttribute(list2, secondLayer);
		list.AddRange(list2);
		return list;
	}

	public static System.Collections.Generic.List<Feature> LoadFile(string path)
	{
		// A null layer is passed and only closed outlines are kept.
		return ReadFeatures(path, null, true, false, false);
	}

	/// <summary>
	/// Returns null when the file does not exist. Otherwise it reads records line by line: a
	/// unit-scale record, a scale record, a record that starts a feature with an optional x y, an
	/// attribute record for the current feature, and a block record whose geometry DrawingLoader
	/// reads from the same reader. Each block adds one outline to the most recently started
	/// feature.
	/// </summary>
	public static System.Collections.Generic.List<Feature> ReadFeatures(string path, string layer, bool closedOnly, bool includeOpen, bool flatten)
	{
		string[] array = default(string[]);
		string text = default(string);
		if (!System.IO.File.Exists(path))
		{
			return null;
		}
		System.Collections.Generic.List<Point2D> points = default(System.Collections.Generic.List<Point2D>);
		System.Collections.Generic.List<Point2D> outline = default(System.Collections.Generic.List<Point2D>);
		int index = default(int);
		double scale = default(double);
		System.IO.StreamReader[] readers = default(System.IO.StreamReader[]);
		System.IO.StreamReader streamReader = default(System.IO.StreamReader);
		System.Collections.Generic.List<LayoutElement> ordered = default(System.Collections.Generic.List<LayoutElement>);
		System.Collections.Generic.List<LayoutElement> rest = default(System.Collections.Generic.List<LayoutElement>);
		int i = default(int);
		int j = default(int);
		int k = default(int);
		double unitScale = default(double);
		bool open = default(bool);
		System.Collections.Generic.List<Point2D> previousPoints = default(System.Collections.Generic.List<Point2D>);
		System.Collections.Generic.List<Point2D> cleaned = default(System.Collections.Generic.List<Point2D>);
		Point2D first = default(Point2D);
		System.Collections.Generic.List<Feature> features = new System.Collections.Generic.List<Feature>();
		Culture.Initialize();
		readers = new System.IO.StreamReader[50];
		readers[0] = CadConverter.ConvertFilesToResult(path, layer, closedOnly, flatten, 1200, 2E+10);
		unitScale = 1.0;
		scale = 1.0;
		Feature current = null;
		// Shared by every ReadBlock call for the whole file, not reset per block.
		System.Collections.Generic.Dictionary<Point2D, int> dictionary = new System.Collections.Generic.Dictionary<Point2D, int>();
		for (index = 0; index < 50; index++)
		{
			streamReader = readers[index];
			if (streamReader == null)
			{
				continue;
			}
			try
			{
				while ((text = streamReader.ReadLine()) != null)
				{
					array = text.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
					if (array.Length < 1)
					{
						continue;
					}
					string keyword = array[0];
					if (!(keyword == StringResolver.Resolve(539552826)))
					{
						if (keyword == StringResolver.Resolve(539552857))
						{
							scale = double.Parse(array[1], Culture.InvariantCulture2);
							if (scale == 0.0)
							{
								// A scale of 0 falls back to the last unit scale, and to 0.001
								// only if that unit scale is also 0. With no unit record,
								// unitScale keeps its start value, so the scale becomes 1.0.
								scale = ((unitScale == 0.0) ? 0.001 : unitScale);
							}
						}
						else if (keyword == StringResolver.Resolve(539548493))
						{
							Feature feature = new Feature();
							features.Add(feature);
							current = feature;
							if (array.Length > 2)
							{
								// The position needs at least three tokens and is multiplied by
								// the scale in force at that line; a later scale record does not
								// change it.
								feature.Position = new Point2D(double.Parse(array[1], Culture.InvariantCulture2) * scale, double.Parse(array[2], Culture.InvariantCulture2) * scale);
							}
						}
						else
						{
							if (!(keyword == StringResolver.Resolve(539552774)))
							{
								// Attribute records that come before any feature record are
								// skipped.
								if (!(keyword == StringResolver.Resolve(539550153)) || current == null)
								{
									continue;
								}
								string value = string.Empty;
								if (array.Count() > 2)
								{
									// Takes the raw text from the third token to the end of the
									// line, so inner spaces and commas are kept. Each token is
									// searched for after the previous one. Example: "K name a, b"
									// gives key "name" and value "a, b"; with only two tokens the
									// value stays empty.
									value = text.Substring(text.IndexOf(array[2], text.IndexOf(array[1], text.IndexOf(array[0]) + array[0].Length) + array[1].Length));
								}
								current.GetAttributes().Add(new KeyValue(array[1], value));
								continue;
							}
							// ReadBlock reads its lines from the same reader, and the box from
							// MinValue to MaxValue does not limit which points are read.
							ShapeGroup group = DrawingLoader.ReadBlock(streamReader, new Point2D(double.MinValue, double.MinValue), new Point2D(double.MaxValue, double.MaxValue), false, dictionary);
							if (group == null)
							{
								continue;
							}
							ordered = new System.Collections.Generic.List<LayoutElement>();
							rest = new System.Collections.Generic.List<LayoutElement>();
							// Children before the first Segment move to the end, keeping their
							// order; for example [Arc, Arc, Segment, Arc] becomes [Segment, Arc,
							// Arc, Arc].
							foreach (LayoutElement item in group.Children)
							{
								if (item is Segment || ordered.Count > 0)
								{
									ordered.Add(item);
								}
								else
								{
									rest.Add(item);
								}
							}
							if (rest.Count() > 0)
							{
								ordered.AddRange(rest);
							}
							points = new System.Collections.Generic.List<Point2D>();
							outline = new System.Collections.Generic.List<Point2D>();
							foreach (LayoutElement element in ordered)
							{
								System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
								element.SetScale(scale);
								// The first element with at least two collected points starts the
								// outline; elements with fewer points are skipped. Only the points
								// at even indices go into the outline.
								if (points.Count == 0)
								{
									points = new System.Collections.Generic.List<Point2D>();
									element.Collect(ref points, ref indices, null);
									if (points.Count < 2)
									{
										points.Clear();
										continue;
									}
									for (i = 0; i < points.Count; i += 2)
									{
										outline.Add(points[i]);
									}
									continue;
								}
								previousPoints = points;
								points = new System.Collections.Generic.List<Point2D>();
								element.Collect(ref points, ref indices, null);
								if (points.Count < 2)
								{
									// Restores the last usable element's points, so the next
									// direction check still measures from a real endpoint.
									points = previousPoints;
									continue;
								}
								Point2D lastPoint = previousPoints[previousPoints.Count - 1];
								Point2D start = points[0];
								Point2D end = points[points.Count - 1];
								// Reverses the element when its end lies closer than its start to
								// the previous element's last point, so the chained outline runs
								// continuously.
								if (lastPoint.DistanceTo(start) > lastPoint.DistanceTo(end))
								{
									points.Reverse();
								}
								for (j = 0; j < points.Count; j += 2)
								{
									outline.Add(points[j]);
								}
							}
							if (outline.Count == 0)
							{
								continue;
							}
							// Drops any point within 1e-6 of the point just before it in the raw
							// outline, so runs of near-duplicate points collapse to one.
							cleaned = new System.Collections.Generic.List<Point2D>();
							first = outline[0];
							cleaned.Add(first);
							for (k = 1; k < outline.Count; k++)
							{
								Point2D point = outline[k];
								if (point.DistanceTo(first) > 1E-06)
								{
									cleaned.Add(point);
								}
								first = point;
							}
							outline = cleaned;
							// The outline counts as closed when the last collected point lies
							// within 0.05 of its first point.
							open = points[points.Count - 1].DistanceTo(outline[0]) > 0.05;
							if (outline.Count < 2)
							{
								outline.Add(points[points.Count - 1]);
								open = true;
							}
							// Closed outlines with more than two points become paths. Other
							// outlines go to holes only when includeOpen is set; otherwise they
							// are dropped.
							if (outline.Count > 2 && !open)
							{
								current.GetPaths().Add(outline);
							}
							else if (includeOpen && outline.Count > 0)
							{
								current.GetHoles().Add(outline);
							}
							// The list was already stored by reference, so reversing it here also
							// gives the stored path a counterclockwise orientation.
							if (!GeometryUtils.IsCounterClockwise(outline))
							{
								outline.Reverse();
							}
						}
					}
					else
					{
						unitScale = double.Parse(array[1], Culture.InvariantCulture2);
					}
				}
			}
			finally
			{
				// Closes the reader even when parsing throws; the exception still propagates to
				// the caller.
				streamReader.Close();
			}
		}
		return features;
	}

	/// <summary>
	/// Writes a root element with one child per feature. Each child has an optional position
	/// attribute in the form x, separator, y, one element per attribute, and one element per path
	/// with an element per point. Numbers use the invariant culture. Holes are not written.
	/// </summary>
	public static void SaveXml(System.Collections.Generic.List<Feature> features, string path)
	{
		Feature feature = default(Feature);
		Point2D position = default(Point2D);
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(path);
		xmlWriter.WriteStartDocument();
		xmlWriter.WriteStartElement(StringResolver.Resolve(539619572));
		foreach (Feature item in features)
		{
			feature = item;
			xmlWriter.WriteStartElement(StringResolver.Resolve(539548493));
			if (feature.Position.HasValue)
			{
				string localName = StringResolver.Resolve(539550009);
				position = feature.Position.Value;
				string xText = position.X.ToString(Culture.InvariantCulture2);
				string separator = StringResolver.Resolve(539593378);
				xmlWriter.WriteAttributeString(localName, xText + separator + position.Y.ToString(Culture.InvariantCulture2));
			}
			foreach (KeyValue attribute in feature.GetAttributes())
			{
				xmlWriter.WriteStartElement(StringResolver.Resolve(539550153));
				xmlWriter.WriteAttributeString(StringResolver.Resolve(539549996), attribute.Key);
				xmlWriter.WriteAttributeString(StringResolver.Resolve(539594455), attribute.Value);
				xmlWriter.WriteEndElement();
			}
			foreach (System.Collections.Generic.List<Point2D> pathPoints in feature.GetPaths())
			{
				xmlWriter.WriteStartElement(StringResolver.Resolve(539552261));
				foreach (Point2D point in pathPoints)
				{
					xmlWriter.WriteStartElement(StringResolver.Resolve(539530274));
					string localName2 = StringResolver.Resolve(539616384);
					double x = point.X;
					xmlWriter.WriteAttributeString(localName2, x.ToString(Culture.InvariantCulture2));
					string localName3 = StringResolver.Resolve(539553107);
					double y = point.Y;
					xmlWriter.WriteAttributeString(localName3, y.ToString(Culture.InvariantCulture2));
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		xmlWriter.Close();
	}

	/// <summary>
	/// Mutable pair that SplitPaths shares by reference between features.
	/// </summary>
	public sealed class KeyValue
	{
		public string Key;

		public string Value;

		public KeyValue(string key, string value)
		{
			Key = key;
			Value = value;
		}
	}

	/// <summary>
	/// The getters return the live lists, and every helper above edits them directly. ReadFeatures
	/// puts closed outlines into paths and open ones into holes, and AttachHoles adds reversed hole
	/// rings to paths.
	/// </summary>
	public sealed class Feature
	{
		public Point2D? Position;

		private System.Collections.Generic.List<KeyValue> attributes = new System.Collections.Generic.List<KeyValue>();

		private System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> paths = new System.Collections.Generic.List<System.Collections.Generic.List<Point2D>>();

		private System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> holes = new System.Collections.Generic.List<System.Collections.Generic.List<Point2D>>();

		public System.Collections.Generic.List<KeyValue> GetAttributes()
		{
			return attributes;
		}

		public System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> GetPaths()
		{
			return paths;
		}

		public System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> GetHoles()
		{
			return holes;
		}
	}

	/// <summary>
	/// Holds the Results list that GroupNested keeps filling; both predicates check membership in
	/// that list when used with RemoveAll.
	/// </summary>
	private sealed class Collector
	{
		public System.Collections.Generic.List<Feature> Results;

		internal bool IsInResults(Feature feature)
		{
			return Results.Contains(feature);
		}

		internal bool IsInExcluded(Feature feature)
		{
			return Results.Contains(feature);
		}
	}
}

/// <summary>
/// Joins each item's ToString with a separator after every item, including the last one; an empty
/// list gives an empty string.
/// </summary>
internal sealed class ItemList2 : System.Collections.Generic.List<PointList>
{
	public override string ToString()
	{
		string text = string.Empty;
		foreach (PointList item in this)
		{
			text = text + item.ToString() + StringResolver.Resolve(539593483);
		}
		return text;
	}
}

/// <summary>
/// With the stop cascade mode, validation ends at the first failing rule: the element must have
/// attributes and must contain one specific attribute.
/// </summary>
internal sealed class XElementValidator : ValidatorBase<System.Xml.Linq.XElement>
{
	public XElementValidator()
	{
		ClassLevelCascadeMode = CascadeMode.Stop;
		RuleFor(x => x.HasAttributes).Equal(true).WithErrorCode(StringResolver.Resolve(539563573));
		RuleFor(x => x.Attribute(StringResolver.Resolve(539622466))).NotNull().WithErrorCode(StringResolver.Resolve(539563545));
	}
}

/// <summary>
/// Uploads the archive of each package that has an embedded file or is flagged, and stores the
/// upload name on the matching record.
/// </summary>
internal sealed class AttachmentExporter
{
	private readonly ProjectDataModel model;

	public AttachmentExporter(ProjectDataModel model)
	{
		this.model = model;
	}

	internal void AttachFiles(System.Collections.Generic.List<DocumentRecord> records, System.Collections.Generic.List<ExportPackage> packages)
	{
		// Counts the qualifying packages with the same test the loop uses, so exactly that many
		// names are requested and each one is used once, in order.
		int num = packages.Count((ExportPackage package) => package.Files.Any((ExportedFile file) => file.IsEmbedded) || package.IsFlagged());
		System.Collections.Generic.List<string> list = GetFileNames(model.GetRevisionId(), num);
		BlobStoreWriter item = new BlobStoreWriter(model.ProjectContext.Connection.GetBlobStoreUri(), System.TimeSpan.FromMinutes(20.0));
		int num2 = 0;
		// Records and packages are paired by index, so packages needs at least as many entries as
		// records.
		for (int i = 0; i < records.Count; i++)
		{
			DocumentRecord record = records[i];
			ExportPackage package = packages[i];
			if (!package.Files.Any((ExportedFile doc) => doc.IsEmbedded) && !package.IsFlagged())
			{
				continue;
			}
			// Reads the whole archive into memory, hashes it and saves the bytes under the
			// reserved name; the record's Category gets that name.
			string text = System.IO.Path.Combine(package.WorkDirectory, package.ArchiveFileName);
			string text2 = list[num2];
			byte[] array = System.IO.File.ReadAllBytes(text);
			string text3 = ContentHasher.ComputeHash(array);
			item.SaveBytes(array, System.IO.Path.GetFileName(text), text2, text3);
			record.Category = text2;
			num2++;
		}
	}

	/// <summary>
	/// Asks the plugin host's project service for count file names for the given revision.
	/// </summary>
	private System.Collections.Generic.List<string> GetFileNames(int revisionId, int count)
	{
		IProjectService service = SessionManager.GetOrCreatePluginHost().GetProjectService();
		return service.GetProjectFileNames(revisionId, new ValueHolder2(count));
	}
}
