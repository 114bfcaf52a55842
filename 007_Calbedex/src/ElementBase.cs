/*
 * Defines the shared contract for drawable elements. Subclasses take points, scale, rotate, add
 * their points to shared lists and write themselves to XML. The base class supplies XML parsing,
 * type naming and list formatting. Parse reads an element's local name and hands it to the
 * matching type's factory. TypeNames maps the same types back to the same looked-up strings, so
 * the two tables must change together or saved elements stop round-tripping. A cached style is
 * built on the first ApplyStyle call and reused until SetStyle or ClearStyle replaces it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;

public abstract class ElementBase
{
    /// <summary>
    /// Cached style for this element; it stays null until ApplyStyle first builds it or SetStyle
    /// supplies one.
    /// </summary>
    private protected BoundingBox2 sharedStyle;
    public int depth;
    public int index;
    public uint? parentId;

    public abstract void AddPoint(Vector2 point);

    public abstract void SetScale(double scale);

    public abstract void RotateAround(double angle, Vector2 center);

    public abstract void InitStyle(BoundingBox2 style);

    /// <summary>
    /// Both lists are passed by ref, so an implementation may replace them outright instead of only
    /// appending.
    /// </summary>
    public abstract void Collect(ref List<Vector2> points, ref List<int> counts, BoundingBox2 style);

    public abstract XElement ToXml(bool includeStyle, int precision);

    public abstract bool HasContent();

    /// <summary>
    /// Keys are the concrete element types and values use the same string lookups as Parse, so each
    /// name here must equal the tag Parse dispatches on.
    /// </summary>
    public static readonly Dictionary<Type, string> TypeNames = new Dictionary<Type, string>()
    {
        { typeof(ArcShape), ResourceStringLoader.LookupString(1372478224) },
        { typeof(EllipticalArc), ResourceStringLoader.LookupString(1372478238) },
        { typeof(PointShape), ResourceStringLoader.LookupString(1372478220) },
        { typeof(LineSegment), ResourceStringLoader.LookupString(1372482289) },
        { typeof(SerializedEntity), ResourceStringLoader.LookupString(1372478205) },
        { typeof(CompositeNode), ResourceStringLoader.LookupString(1372478191) },
        { typeof(PathLabel), ResourceStringLoader.LookupString(1372477532) },
        { typeof(TextLabel), ResourceStringLoader.LookupString(1372478168) },
        { typeof(PathShape), ResourceStringLoader.LookupString(1372478149) },
        { typeof(ShapeRecord), ResourceStringLoader.LookupString(1372478443) },
        { typeof(CubicBezier), ResourceStringLoader.LookupString(1372478130) },
        { typeof(Hyperlink), ResourceStringLoader.LookupString(1372478112) },
        { typeof(AnnotationGroup), ResourceStringLoader.LookupString(1372478100) }
    };

    /// <summary>
    /// The first call builds the cache through the subclass's InitStyle and then merges it into the
    /// caller's style. Later calls skip the build until ClearStyle resets the cache.
    /// </summary>
    public void ApplyStyle(BoundingBox2 style)
    {
        if (sharedStyle == null)
        {
            sharedStyle = new BoundingBox2();
            InitStyle(sharedStyle);
        }
        style.Merge(sharedStyle);
    }

    public void SetStyle(BoundingBox2 style)
    {
        sharedStyle = style;
    }

    public void ClearStyle()
    {
        sharedStyle = null;
    }

    /// <summary>
    /// Walks from the runtime type up through its base types, so a subclass of a mapped type gets
    /// its nearest mapped ancestor's name. Reaching ElementBase, or the root of the hierarchy, with
    /// no match yields null.
    /// </summary>
    public static string GetTypeName(ElementBase element)
    {
        for (Type type = element.GetType(); type != null && type != typeof(ElementBase); type = type.BaseType)
        {
            string typeName;
            if (TypeNames.TryGetValue(type, out typeName))
            {
                return typeName;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null both for non-element nodes and for names that match none of the thirteen tags.
    /// Only some of the factories receive the precision argument.
    /// </summary>
    public static ElementBase Parse(XElement element, int precision)
    {
        if (element.NodeType != XmlNodeType.Element)
        {
            return null;
        }
        string name = element.Name.LocalName;
        if (name == ResourceStringLoader.LookupString(1372478224))
        {
            return ArcShape.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478238))
        {
            return EllipticalArc.FromXElement(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478220))
        {
            return PointShape.FromXml(element);
        }
        if (name == ResourceStringLoader.LookupString(1372482289))
        {
            return LineSegment.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478205))
        {
            return SerializedEntity.FromXml(element);
        }
        if (name == ResourceStringLoader.LookupString(1372478191))
        {
            return CompositeNode.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372477532))
        {
            return PathLabel.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478168))
        {
            return TextLabel.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478149))
        {
            return PathShape.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478443))
        {
            return ShapeRecord.FromXml(element);
        }
        if (name == ResourceStringLoader.LookupString(1372478130))
        {
            return CubicBezier.FromXml(element, precision);
        }
        if (name == ResourceStringLoader.LookupString(1372478112))
        {
            return Hyperlink.FromXml(element);
        }
        if (name == ResourceStringLoader.LookupString(1372478100))
        {
            return AnnotationGroup.FromXml(element);
        }
        return null;
    }

    /// <summary>
    /// The looked-up separator goes only between items, so an empty list gives an empty string and
    /// a single item gets no separator. A null element of a reference type throws when ToString is
    /// called on it.
    /// </summary>
    public static string Join<T>(List<T> values)
    {
        StringBuilder builder = new StringBuilder();
        bool first = true;
        foreach (T value in values)
        {
            if (!first)
            {
                builder.Append(ResourceStringLoader.LookupString(1372572720));
            }
            first = false;
            builder.Append(value.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Uses the same separator logic as Join, but formats every point with the pattern from
    /// HashPrefix, so precision controls how each point is rendered.
    /// </summary>
    public static string JoinPoints(List<Vector2> points, int precision)
    {
        StringBuilder builder = new StringBuilder();
        bool first = true;
        string format = HashPrefix(precision);
        foreach (Vector2 point in points)
        {
            if (!first)
            {
                builder.Append(ResourceStringLoader.LookupString(1372572720));
            }
            first = false;
            builder.Append(point.ToString(format));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Builds a format string from the looked-up prefix followed by count '#' characters. For count
    /// 3 it ends in "###"; count 0 leaves the prefix alone.
    /// </summary>
    internal static string HashPrefix(int count)
    {
        return ResourceStringLoader.LookupString(1372478094) + new string('#', count);
    }
}
