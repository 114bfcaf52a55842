/*
 * Places a curve element whose XML adds a schema-qualified type marker, a sanitized option value
 * and one child element per entry in segments. Each MappingEntry holds a 2D start/end rectangle
 * plus an origin and two axes. An entry can write itself to XML or be rebuilt from it, with its
 * position offset by a project point in each direction. ProjectToUv and ProjectToUvAxis map a 3D
 * point into an entry's axis coordinates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;

internal sealed class ProjectedCurve : ElementPlacement
{
    #region Class - Fields

    /// <summary>
    /// Set from the constructor's columnOption and written, after TextSanitizer.Scrub, as the
    /// preferredOption attribute.
    /// </summary>
    public string sheetName;

    /// <summary>
    /// Starts empty, and ToXml writes the entries in list order.
    /// </summary>
    public List<MappingEntry> segments = [];
    #endregion

    #region Class - Constructor
    public ProjectedCurve(
        string colorName,
        string typeName,
        BoundingBox bounds,
        Vector32 extrusionAxis,
        Vector32 facingOrientation,
        Vector32 handOrientation,
        double? width,
        string columnOption,
        string relatedOption) 
        : base(colorName, typeName, bounds, extrusionAxis, facingOrientation, handOrientation, width)
    {
        // The base constructor has already stored the shared placement values. Here Notes gets a
        // fixed placeholder, Visible is set to true and Title comes from relatedOption.
        sheetName = columnOption;

        this.Notes = "UNKNOWN";

        this.Visible = true;

        this.Title = relatedOption;
    }
    #endregion

    #region Class - Override Methods

    #region Class - Override Methods - GetName
    public override string GetXmlName()
    {
        return "ConnectionSorter";
    }
    #endregion
    public override XElement ToXml(Vector32 projectPoint)
    {
        XElement xelement = base.ToXml(projectPoint);

        // The type attribute is qualified with the XML Schema instance namespace, so it is not a
        // plain unqualified attribute.
        xelement.SetAttributeValue(XNamespace.Get(XmlSchema.InstanceNamespace) + "type", "ProjectTranslation");

        xelement.SetAttributeValue("preferredOption", TextSanitizer.Scrub(sheetName, ""));

        foreach (var column in segments)
        {
            xelement.Add(column.ToXml(projectPoint));
        }

        return xelement;
    }
    #endregion

    #region Class - Methods
    /// <summary>
    /// Passes the point through UnitConversion2.FeetToMeters, reorders (x, y, z) to (y, z, x) and
    /// subtracts the entry origin. It then divides each axis projection by that axis's squared
    /// length. For AxisU = (2,0,0) and a local offset of (4,0,0), u is 8/4 = 2. A zero-length axis
    /// yields NaN or infinity.
    /// </summary>
    public Vector2 ProjectToUv(Vector32 point, MappingEntry entry)
    {
        Vector32 local = UnitConversion2.FeetToMeters(point);
        local = new Vector32(local.Y, local.Z, local.X);
        local -= entry.Origin;

        return new Vector2(entry.AxisU.Dot(local) / entry.AxisU.Dot(entry.AxisU), entry.AxisV.Dot(local) / entry.AxisV.Dot(entry.AxisV));
    }

    /// <summary>
    /// Computes the same result as ProjectToUv, with the two coordinates held in locals.
    /// </summary>
    public Vector2 ProjectToUvAxis(Vector32 point, MappingEntry entry)
    {
        Vector32 local = UnitConversion2.FeetToMeters(point);
        local = new Vector32(local.Y, local.Z, local.X);
        local -= entry.Origin;

        double u = entry.AxisU.Dot(local) / entry.AxisU.Dot(entry.AxisU);
        double v = entry.AxisV.Dot(local) / entry.AxisV.Dot(entry.AxisV);
        return new Vector2(u, v);
    }
    #endregion

    #region Class - Subclass
    /// <summary>
    /// Start and End bound a 2D rectangle, and Origin, AxisU and AxisV place the entry in 3D. The
    /// string and flag fields are carried through as XML attributes.
    /// </summary>
    public sealed class MappingEntry
    {
        #region Class - Properties
        #region Class - Properties - Id
        public string Id;
        #endregion

        #region Class - Properties - Expression
        public string Expression;
        #endregion

        #region Class - Properties - Comment
        public string Comment;
        #endregion

        #region Class - Properties - IsHidden
        public bool IsHidden;
        #endregion

        #region Class - Properties - Start
        public Vector2 Start;
        #endregion

        #region Class - Properties - End
        public Vector2 End;
        #endregion

        #region Class - Properties - Origin
        public Vector32 Origin;
        #endregion

        #region Class - Properties - AxisU
        public Vector32 AxisU;
        #endregion

        #region Class - Properties - AxisV
        public Vector32 AxisV;
        #endregion
        #endregion

        #region Class - Methods - ComputeArea
        /// <summary>
        /// The area is signed. Start (0,0) and End (2,3) give 6, swapping the two points also gives
        /// 6, and reversing only one axis gives a negative value.
        /// </summary>
        public double ComputeArea()
        {
            double x_distance = End.X - Start.X;

            double dimension = x_distance * (End.Y - Start.Y);
        
            return dimension;
        }
        #endregion

        #region Class - Methods - ToXml
        /// <summary>
        /// AxisU and AxisV are written as extrusionAxis and facingOrientation. The position adds
        /// the given point's XYZ to Origin. elementId is written only for a non-blank Comment, and
        /// isAbove only when IsHidden is true.
        /// </summary>
        public XElement ToXml(Vector32 zero)
        {
            XElement object_parent = new XElement("KeySorter");

            object_parent.SetAttributeValue("start", UnitConversion2.FormatXY(Start));
            object_parent.SetAttributeValue("end", UnitConversion2.FormatXY(End));
            object_parent.SetAttributeValue("nextTo", TextSanitizer.Scrub(Expression, ""));
            object_parent.SetAttributeValue("type", Id);
            if (!string.IsNullOrWhiteSpace(Comment))
            {
                object_parent.SetAttributeValue("elementId", Comment);
            }
            object_parent.SetAttributeValue("position", UnitConversion2.FormatXYZ(Origin + zero.XYZ));
            object_parent.SetAttributeValue("extrusionAxis", UnitConversion2.FormatXYZ(AxisU));
            object_parent.SetAttributeValue("facingOrientation", UnitConversion2.FormatXYZ(AxisV));
            if (IsHidden)
            {
                object_parent.SetAttributeValue("isAbove", IsHidden);
            }

            return object_parent;
        }
        #endregion

        #region Class - Methods - FromXml
        /// <summary>
        /// Each vector attribute is split on single spaces and parsed in invariant culture, and
        /// components beyond those needed are ignored. A missing start, end, position,
        /// extrusionAxis, facingOrientation or nextTo attribute throws, while a missing type or
        /// elementId becomes null. The mere presence of isAbove means hidden, and subtracting
        /// projectPoint reverses the offset applied on write.
        /// </summary>
        public static MappingEntry FromXml(XElement keySorterElement, Vector32 projectPoint)
        {
            string[] attribute_start = keySorterElement.Attribute("start").Value.Split(' ');
            Func<string, double> dictionary_double = static item => double.Parse(item, CultureInfo.InvariantCulture);
            List<double> list_double = attribute_start.Select(dictionary_double).ToList();
            Vector2 start = new Vector2(list_double[0], list_double[1]);
            string[] attribute_end = keySorterElement.Attribute("end").Value.Split(' ');
            Func<string, double> dictionary_double2 = static item => double.Parse(item, CultureInfo.InvariantCulture);
            List<double> list_double2 = attribute_end.Select(dictionary_double2).ToList();
            Vector2 end = new Vector2(list_double2[0], list_double2[1]);

            string[] attribute_position = keySorterElement.Attribute("position").Value.Split(' ');
            Func<string, double> dictionary_double3 = static item => double.Parse(item, CultureInfo.InvariantCulture);
            List<double> list_double3 = attribute_position.Select(dictionary_double3).ToList();
            Vector32 position = new Vector32(list_double3[0], list_double3[1], list_double3[2]) - projectPoint;

            string[] attribute_extrusion = keySorterElement.Attribute("extrusionAxis").Value.Split(' ');
            Func<string, double> dictionary_double4 = static item => double.Parse(item, CultureInfo.InvariantCulture);
            List<double> list_double4 = attribute_extrusion.Select(dictionary_double4).ToList();
            Vector32 extrusion_axis = new Vector32(list_double4[0], list_double4[1], list_double4[2]);

            string[] attribute_facing = keySorterElement.Attribute("facingOrientation").Value.Split(' ');
            Func<string, double> dictionary_double5 = static item => double.Parse(item, CultureInfo.InvariantCulture);
            List<double> list_double5 = attribute_facing.Select(dictionary_double5).ToList();
            Vector32 facing_orientation = new Vector32(list_double5[0], list_double5[1], list_double5[2]);

            MappingEntry keySorter = new()
            {
                Id = keySorterElement.Attribute("type")?.Value,
                Comment = keySorterElement.Attribute("elementId")?.Value,
                IsHidden = keySorterElement.Attribute("isAbove") != null,
                Start = start,
                End = end,
                Expression = keySorterElement.Attribute("nextTo").Value,
                Origin = position,
                AxisU = extrusion_axis,
                AxisV = facing_orientation
            };
            return keySorter;
        }
        #endregion
    }
    #endregion
}
