/*
 * Turns a tree of XML drawing elements into Shape objects. ParseElement recurses through container
 * elements and composes each level's matrix and clip into a Transform2. It emits path shapes
 * through PathBuilder and text shapes through TextLabelBuilder. Layer options found in
 * drawing.Entries by element id replace the inherited options for that subtree, and their parsed
 * anchor is written back onto that shared options object. ApplyStyle gives each emitted shape an
 * order and label. Transform2 supplies the scale and rotation measures from which stroke widths
 * and text sizes are derived.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

internal sealed partial class GeometryBuilders
{
	/// <summary>
	/// Returns the shapes for one element and all its descendants; an element matching none of the
	/// three branches yields an empty list. The transform and options come from the parent call,
	/// while drawing is shared across the whole walk.
	/// </summary>
	internal static List<GeometryBuilders.Shape> ParseElement(XElement element, GeometryBuilders.Transform2 transform, ProjectLoader2.DrawingInfo drawing, ProjectLoader2.IniFile styles, ProjectLoader2.ResourceTable resources, Dictionary<string, ProjectLoader2.EmbeddedFile> files, CacheStore cache, string baseDirectory, ProjectLoader2.DrawingInfo.LayerOptions options)
	{
		string id = (element.Attribute(StringResolver.Resolve(539593029)) != null) ? element.Attribute(StringResolver.Resolve(539593029)).Value : string.Empty;
		object entry;
		// Only a LayerOptions entry replaces the inherited options; any other entry type keeps the
		// parent's options for this subtree.
		if (drawing.Entries.TryGetValue(id, out entry) && entry is ProjectLoader2.DrawingInfo.LayerOptions)
		{
			options = (ProjectLoader2.DrawingInfo.LayerOptions)entry;
			if (options.Text != null)
			{
				string[] parts = options.Text.Split(new char[]
				{
					','
				});
				// Text holds an x,y pair in invariant-culture numbers, mapped through the current
				// transform with Y flipped against the drawing height: y = 30 in a drawing 100
				// high under identity gives an anchor Y of 70. It is stored on the options object
				// itself, so every element sharing it sees this anchor.
				Point2D anchor = new Point2D(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
				options.Anchor = transform.TransformPoint(anchor);
				options.Anchor.Y = drawing.Height - options.Anchor.Y;
			}
		}
		List<GeometryBuilders.Shape> shapes = new List<GeometryBuilders.Shape>();
		string elementName = element.Name.LocalName;
		if (elementName == StringResolver.Resolve(539551509))
		{
			// Every container visited overwrites drawing.Locked, so the value left after the walk
			// comes from the last container processed.
			drawing.Locked = id.Length > 0 && id.EndsWith(StringResolver.Resolve(539551611));
			XAttribute clipAttribute = element.Attribute(StringResolver.Resolve(539551602));
			string clip = (clipAttribute != null) ? clipAttribute.Value : null;
			XAttribute matrixAttribute = element.Attribute(StringResolver.Resolve(539551591));
			string matrix = (matrixAttribute != null) ? matrixAttribute.Value : null;
			// A new Transform2 is built only when this element has its own matrix or clip;
			// otherwise children share the parent's transform object.
			if (clip != null || matrix != null)
			{
				transform = new GeometryBuilders.Transform2(matrix, clip, transform);
			}
			foreach (XElement child in element.Elements())
			{
				// Children inherit the possibly replaced options and the composed transform, and
				// their shapes are appended in document order.
				shapes.AddRange(GeometryBuilders.ParseElement(child, transform, drawing, styles, resources, files, cache, baseDirectory, options));
			}
		}
		else if (elementName == StringResolver.Resolve(539584563))
		{
			int? strokeColor = null;
			int? fillColor = null;
			double? strokeWidth = null;
			bool? fillRule = null;
			XAttribute fillAttribute = element.Attribute(StringResolver.Resolve(539551569));
			XElement definitions = null;
			// When several children match, the last one wins because the loop does not stop.
			if (element.HasElements)
			{
				foreach (XElement child in element.Elements())
				{
					if (child.Name.LocalName == StringResolver.Resolve(539551558))
					{
						definitions = child;
					}
				}
			}
			XAttribute strokeAttribute = element.Attribute(StringResolver.Resolve(539551414));
			XAttribute dataAttribute = element.Attribute(StringResolver.Resolve(539530776));
			XAttribute widthAttribute = element.Attribute(StringResolver.Resolve(539551401));
			XAttribute ruleAttribute = element.Attribute(StringResolver.Resolve(539551379));
			ProjectLoader2.ResourceTable.ResourceEntry resource = null;
			// A fill attribute takes precedence; the definitions child is only consulted when the
			// attribute is absent.
			if (fillAttribute != null)
			{
				if (!fillAttribute.Value.StartsWith(StringResolver.Resolve(539553256)))
				{
					// The first character is dropped and the rest read as hexadecimal, so digits
					// 00FF00 give 65280.
					fillColor = int.Parse(fillAttribute.Value.Substring(1), NumberStyles.AllowHexSpecifier);
				}
				else if (fillAttribute.Value.StartsWith(StringResolver.Resolve(539551482)))
				{
					// The key is what remains after both resolved strings are removed. A value
					// starting with the first prefix but not this one leaves both fill color and
					// resource unset.
					string resourceKey = fillAttribute.Value.Replace(StringResolver.Resolve(539551482), string.Empty).Replace(StringResolver.Resolve(539553248), string.Empty);
					if (!resources.Resources.TryGetValue(resourceKey, out resource))
					{
						resource = null;
					}
					else
					{
						fillColor = 16777215;
						// Bytes are read lazily and kept on the shared resource entry, so later
						// elements with the same key reuse them; data under 10 bytes is dropped,
						// leaving the entry empty so the next use reads the file again.
						if (resource.Data == null && File.Exists(resource.FullPath))
						{
							resource.Data = File.ReadAllBytes(resource.FullPath);
						}
						if (resource.Data != null && resource.Data.Length < 10)
						{
							resource.Data = null;
						}
					}
				}
			}
			else if (definitions != null)
			{
				foreach (XElement definition in definitions.Elements())
				{
					// Only the first definition carrying the required attribute is used, and each
					// element gets a fresh ResourceEntry that is not stored in resources.
					if (definition.Name.LocalName == StringResolver.Resolve(539546877) && definition.Attribute(StringResolver.Resolve(539546860)) != null)
					{
						fillColor = 16777215;
						resource = new ProjectLoader2.ResourceTable.ResourceEntry();
						// Forward slashes become backslashes and outer separators are trimmed
						// before combining with baseDirectory, so /img/a.png becomes img\a.png
						// under that directory.
						string relativePath = definition.Attribute(StringResolver.Resolve(539546860)).Value.Replace('/', '\\').Trim(new char[]
						{
							'/',
							'\\'
						});
						resource.FullPath = Path.Combine(baseDirectory, relativePath);
						if (resource.Data == null && File.Exists(resource.FullPath))
						{
							resource.Data = File.ReadAllBytes(resource.FullPath);
						}
						if (resource.Data != null && resource.Data.Length < 10)
						{
							resource.Data = null;
						}
						break;
					}
				}
			}
			if (strokeAttribute != null)
			{
				strokeColor = int.Parse(strokeAttribute.Value.Substring(1), NumberStyles.AllowHexSpecifier);
			}
			// A width is ignored without a stroke color; it is multiplied by the transform's
			// average scale, so width 2 under a uniform scale of 3 gives 6.
			if (widthAttribute != null && strokeColor.HasValue)
			{
				strokeWidth = double.Parse(widthAttribute.Value, CultureInfo.InvariantCulture) * transform.AverageScale();
			}
			if (ruleAttribute != null)
			{
				string rule = ruleAttribute.Value;
				// fillRule is true only for the two resolved values, false for any other value and
				// null when the attribute is missing.
				fillRule = rule == StringResolver.Resolve(539551459) || rule == StringResolver.Resolve(539551447);
			}
			// The data attribute must be present; data starting with the resolved prefix adds no
			// shape at all.
			if (!dataAttribute.Value.StartsWith(StringResolver.Resolve(539553256)))
			{
				shapes.Add(new GeometryBuilders.PathBuilder(strokeColor, fillColor, strokeWidth, fillRule, (resource != null) ? resource.Data : null, dataAttribute.Value, transform));
				// shapes holds only this element's shape here, so index 0 is the one just added.
				GeometryBuilders.ApplyStyle(shapes[0], id, drawing, styles);
			}
		}
		else if (elementName == StringResolver.Resolve(539551496))
		{
			string text = element.Attribute(StringResolver.Resolve(539551432)).Value;
			int color = 0;
			XAttribute colorAttribute = element.Attribute(StringResolver.Resolve(539551569));
			// The color is read only when the value starts with the resolved prefix; otherwise it
			// stays 0.
			if (colorAttribute != null && colorAttribute.Value.StartsWith(StringResolver.Resolve(539551284)))
			{
				color = int.Parse(colorAttribute.Value.Substring(1), NumberStyles.AllowHexSpecifier);
			}
			string fontName = null;
			// Directories are stripped and a variant may be substituted; a hit in files supplies
			// font bytes and its Tag as font name, a miss keeps the file name as font name with no
			// bytes.
			string fontFile = Path.GetFileName(element.Attribute(StringResolver.Resolve(539551276)).Value);
			fontFile = GeometryBuilders.ResolveVariantFile(fontFile, options, files);
			byte[] fontData = null;
			if (!string.IsNullOrEmpty(fontFile))
			{
				ProjectLoader2.EmbeddedFile embedded;
				files.TryGetValue(fontFile, out embedded);
				fontData = (embedded != null) ? embedded.Data : null;
				fontName = (embedded == null) ? fontFile : files[fontFile].Tag;
			}
			// Size is 0.869 times the attribute, scaled by the local vertical scale: size 10 under
			// ScaleY 2 gives 17.38.
			float size = 0.869f;
			size *= float.Parse(element.Attribute(StringResolver.Resolve(539551262)).Value, CultureInfo.InvariantCulture);
			// Coordinates are parsed as float and widened, so they carry only float precision.
			double left = float.Parse(element.Attribute(StringResolver.Resolve(539551236)).Value, CultureInfo.InvariantCulture);
			double top = float.Parse(element.Attribute(StringResolver.Resolve(539551350)).Value, CultureInfo.InvariantCulture);
			Point2D position = new Point2D(left, top);
			// An own matrix composes onto the parent without a clip, so this local transform keeps
			// the parent's bounds and subpaths.
			GeometryBuilders.Transform2 local = (element.Attribute(StringResolver.Resolve(539551591)) != null) ? new GeometryBuilders.Transform2(element.Attribute(StringResolver.Resolve(539551591)).Value, null, transform) : transform;
			position = local.TransformPoint(position);
			float rotation = (float)local.Rotation();
			size *= (float)local.ScaleY();
			float aspect = (float)local.ScaleX() / (float)local.ScaleY();
			TextLabel.TextAlignment alignment = TextLabel.TextAlignment.Default;
			bool showLabel = false;
			bool showBorder = false;
			bool showFrame = false;
			// Enclosing layer options set alignment and the three flags, and a parsed anchor
			// replaces the computed position entirely.
			if (options != null)
			{
				string value = options.Value;
				if (value != StringResolver.Resolve(539551336))
				{
					if (value == StringResolver.Resolve(539551325))
					{
						alignment = TextLabel.TextAlignment.Center;
					}
					else if (value == StringResolver.Resolve(539551313))
					{
						alignment = TextLabel.TextAlignment.End;
					}
				}
				showLabel = options.ShowLabel;
				showBorder = options.ShowBorder;
				showFrame = options.ShowFrame;
				if (options.Text != null)
				{
					// This anchor was already flipped against the drawing height and is negated
					// again below like every text position.
					position = options.Anchor;
				}
			}
			int style = 0;
			XAttribute styleAttribute = element.Attribute(StringResolver.Resolve(539551300));
			// Each recognized style value sets a bit and forces the matching flag on, whatever the
			// layer options said.
			if (styleAttribute != null && styleAttribute.Value == StringResolver.Resolve(539551149))
			{
				style |= 1;
				showLabel = true;
			}
			if (styleAttribute != null && styleAttribute.Value == StringResolver.Resolve(539551128))
			{
				style |= 2;
				showBorder = true;
			}
			position.Y *= -1.0;
			// The builder receives the outer transform, not the local one built from this
			// element's own matrix.
			shapes.Add(new GeometryBuilders.TextLabelBuilder(position, rotation, size, aspect, alignment, color, fontName, showLabel, showBorder, showFrame, text, transform, baseDirectory, fontData, style));
			GeometryBuilders.ApplyStyle(shapes[0], id, drawing, styles);
		}
		return shapes;
	}

	/// <summary>
	/// Tries suffixed variants of the font name, inserting each resolved suffix before the
	/// extension and keeping it only when files has that name. The border step starts from the
	/// label result, so with both flags f.ttf can become f plus both suffixes plus .ttf; a name
	/// without extension gets the suffix at its end.
	/// </summary>
	private static string ResolveVariantFile(string fileName, ProjectLoader2.DrawingInfo.LayerOptions options, Dictionary<string, ProjectLoader2.EmbeddedFile> files)
	{
		string extension = Path.GetExtension(fileName);
		if (options != null && options.ShowLabel)
		{
			string candidate = fileName.Substring(0, fileName.Length - extension.Length) + StringResolver.Resolve(539548749) + extension;
			if (files.ContainsKey(candidate))
			{
				fileName = candidate;
			}
		}
		if (options != null && options.ShowBorder)
		{
			string candidate = fileName.Substring(0, fileName.Length - extension.Length) + StringResolver.Resolve(539548763) + extension;
			if (files.ContainsKey(candidate))
			{
				fileName = candidate;
			}
		}
		return fileName;
	}

	/// <summary>
	/// Resets Order to -1 and Label to empty, then overwrites them from the styles section named
	/// after the element's BlockDefinition when both exist; Order is parsed with the current
	/// culture and throws on a non-integer.
	/// </summary>
	internal static void ApplyStyle(GeometryBuilders.Shape shape, string id, ProjectLoader2.DrawingInfo drawing, ProjectLoader2.IniFile styles)
	{
		shape.Order = -1;
		shape.Label = string.Empty;
		if (styles != null && drawing.Entries.ContainsKey(id))
		{
			ProjectLoader2.DrawingInfo.BlockDefinition block = drawing.Entries[id] as ProjectLoader2.DrawingInfo.BlockDefinition;
			if (block != null && styles.Sections.ContainsKey(block.Name))
			{
				Dictionary<string, string> section = styles.Sections[block.Name];
				if (section.ContainsKey(StringResolver.Resolve(539551105)))
				{
					shape.Order = int.Parse(section[StringResolver.Resolve(539551105)]);
				}
				if (section.ContainsKey(StringResolver.Resolve(539551224)))
				{
					shape.Label = section[StringResolver.Resolve(539551224)];
				}
			}
		}
	}

	/// <summary>
	/// Class representing a 3X2-matrix transform.
	/// </summary>
	public sealed class Transform2
	{
		/// <summary>
		/// Coefficients a,b,c,d,e,f map (x,y) to (a*x + c*y + e, b*x + d*y + f); the default is
		/// identity.
		/// </summary>
		public double[] Coefficients = new double[]
		{
			1.0,
			0.0,
			0.0,
			1.0,
			0.0,
			0.0
		};

		/// <summary>
		/// Rectangular clip in output coordinates, set only when the clip path has exactly four
		/// points.
		/// </summary>
		public Bounds Bounds;

		/// <summary>
		/// Clip outline used when the clip path is not four points; shared by reference with parent
		/// and children.
		/// </summary>
		public System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> Subpaths;

		public Transform2()
		{
		}

		/// <summary>
		/// matrix must hold six comma-separated numbers, and if any parses to NaN the identity is
		/// used. The result is parent times child, so the child applies first: parent translate
		/// (10,0) with child scale 2 gives 2,0,0,2,10,0 and maps (1,1) to (12,2).
		/// </summary>
		public Transform2(string matrix, string extents = null, GeometryBuilders.Transform2 parent = null)
		{
			double[] array;
			if (matrix != null && !System.Linq.Enumerable.Contains<double>(System.Linq.Enumerable.ToArray<double>(System.Linq.Enumerable.Select<string, double>(matrix.Split(new char[]
			{
				','
			}), (string w) => GeometryBuilders.Transform2.ParseNumber(w))), double.NaN))
			{
				array = System.Linq.Enumerable.ToArray<double>(System.Linq.Enumerable.Select<string, double>(matrix.Split(new char[]
				{
					','
				}), (string z) => GeometryBuilders.Transform2.ParseNumber(z)));
			}
			else
			{
				double[] array2 = new double[6];
				array2[0] = 1.0;
				array2[3] = 1.0;
				array = array2;
			}
			double[] array3;
			double[] array4;
			if (parent == null)
			{
				this.Coefficients = array;
			}
			else
			{
				array3 = parent.Coefficients;
				array4 = new double[6];
				array4[0] = array3[0] * array[0] + array3[2] * array[1];
				array4[1] = array3[1] * array[0] + array3[3] * array[1];
				array4[2] = array3[0] * array[2] + array3[2] * array[3];
				array4[3] = array3[1] * array[2] + array3[3] * array[3];
				array4[4] = array3[0] * array[4] + array3[2] * array[5] + array3[4];
				array4[5] = array3[1] * array[4] + array3[3] * array[5] + array3[5];
				this.Coefficients = array4;
			}
			// Without extents the clip state is shared from the parent by reference.
			if (extents == null)
			{
				this.Bounds = ((parent == null) ? null : parent.Bounds);
				this.Subpaths = ((parent == null) ? null : parent.Subpaths);
				return;
			}
			this.Bounds = null;
			// The clip path is built under the parent transform, so its points are already in the
			// parent's output space.
			GeometryBuilders.PathBuilder pathBuilder = new GeometryBuilders.PathBuilder(null, null, null, null, null, extents, parent);
			// An empty first subpath leaves no bounds and no subpaths, dropping any clip inherited
			// from the parent.
			if (pathBuilder.Paths.Count > 0 && pathBuilder.Paths[0].Count <= 0)
			{
				return;
			}
			// Four points count as a rectangle whose bounds are intersected with the parent's, so
			// a clip only shrinks. Any other outline replaces the subpaths without combining with
			// the parent's clip, and Bounds stays null.
			if (pathBuilder.Paths[0].Count == 4)
			{
				Bounds bounds = pathBuilder.CollectAllPoints();
				if (parent != null)
				{
					if (parent.Bounds != null)
					{
						bounds.Min.X = System.Math.Max(bounds.Min.X, parent.Bounds.Min.X);
						bounds.Min.Y = System.Math.Max(bounds.Min.Y, parent.Bounds.Min.Y);
						bounds.Max.X = System.Math.Min(bounds.Max.X, parent.Bounds.Max.X);
						bounds.Max.Y = System.Math.Min(bounds.Max.Y, parent.Bounds.Max.Y);
					}
				}
				this.Bounds = bounds;
				return;
			}
			this.Subpaths = pathBuilder.Paths;
		}

		/// <summary>
		/// Tries the invariant culture first; failing text is upper-cased and compared with
		/// resolved tokens for NaN and the infinities, and anything else goes to double.Parse with
		/// the current culture, which throws if it still fails.
		/// </summary>
		private static double ParseNumber(string str)
		{
			double result;
			if (!double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
			{
				string value = str.ToUpper();
				if (value == StringResolver.Resolve(539551741) || value == StringResolver.Resolve(539551713) || value == StringResolver.Resolve(539551697))
				{
					result = double.NaN;
				}
				else if (value == StringResolver.Resolve(539551727) || value == StringResolver.Resolve(539551681))
				{
					result = double.NegativeInfinity;
				}
				else if (value == StringResolver.Resolve(539551537) || value == StringResolver.Resolve(539551524))
				{
					result = double.PositiveInfinity;
				}
				else
				{
					result = double.Parse(str);
				}
			}
			return result;
		}

		public Point2D TransformPoint(Point2D pt)
		{
			return new Point2D(pt.X * this.Coefficients[0] + pt.Y * this.Coefficients[2] + this.Coefficients[4], pt.X * this.Coefficients[1] + pt.Y * this.Coefficients[3] + this.Coefficients[5]);
		}

		public double Rotation()
		{
			// Averages two angle estimates and negates: a pure rotation by t, with coefficients
			// cos t, sin t, -sin t, cos t, gives -t.
			return -(System.Math.Atan2(this.Coefficients[1], this.Coefficients[3]) + System.Math.Atan2(-this.Coefficients[2], this.Coefficients[0])) * 0.5;
		}

		/// <summary>
		/// Mean of ScaleX and ScaleY; for a uniform scale s under any rotation both are s.
		/// </summary>
		public double AverageScale()
		{
			return (System.Math.Sqrt(this.Coefficients[0] * this.Coefficients[0] + this.Coefficients[2] * this.Coefficients[2]) + System.Math.Sqrt(this.Coefficients[1] * this.Coefficients[1] + this.Coefficients[3] * this.Coefficients[3])) * 0.5;
		}

		public double MinScale()
		{
			return System.Math.Min(System.Math.Sqrt(this.Coefficients[0] * this.Coefficients[0] + this.Coefficients[2] * this.Coefficients[2]), System.Math.Sqrt(this.Coefficients[1] * this.Coefficients[1] + this.Coefficients[3] * this.Coefficients[3]));
		}

		/// <summary>
		/// Length of a and c, the coefficients feeding x'; ScaleY uses b and d, which feed y'.
		/// </summary>
		public double ScaleX()
		{
			return System.Math.Sqrt(this.Coefficients[0] * this.Coefficients[0] + this.Coefficients[2] * this.Coefficients[2]);
		}

		public double ScaleY()
		{
			return System.Math.Sqrt(this.Coefficients[1] * this.Coefficients[1] + this.Coefficients[3] * this.Coefficients[3]);
		}
	}

	/// <summary>
	/// Base for emitted shapes; Order and Label come from ApplyStyle, and Level is fixed at
	/// construction.
	/// </summary>
	public abstract class Shape
	{
		public int Order;

		public string Label;

		public int Level;

		public abstract void Tessellate(List<LayoutElement> elements, int level, int detail);

		public Shape(int level)
		{
			this.Level = level;
		}

		public List<LayoutElement> Tessellate(int level, int detail)
		{
			List<LayoutElement> elements = new List<LayoutElement>();
			this.Tessellate(elements, level, detail);
			return elements;
		}

		/// <summary>
		/// Argument order differs from the level overload: detail comes first and the bool selects
		/// the elevated level.
		/// </summary>
		public List<LayoutElement> Tessellate(int detail, bool elevated)
		{
			List<LayoutElement> elements = new List<LayoutElement>();
			this.Tessellate(elements, detail, elevated);
			return elements;
		}

		public void Tessellate(List<LayoutElement> elements, int detail, bool elevated)
		{
			int level = this.Level;
			if (elevated)
			{
				// Elevating adds 65793, so level 0 becomes 65793; a sum below zero, including one
				// that wraps past int.MaxValue, is clamped to 0.
				level = Math.Max(0, level + 1 + 256 + 65536);
			}
			this.Tessellate(elements, level, detail);
		}
	}
}
