/*
 * Stores a 2D polygon as an ordered vertex list plus a bounding box, and computes area, perimeter,
 * vertex mean and point containment with the last vertex joined back to the first. GetRelation
 * compares two polygons by testing every edge pair with IntersectSegments and then vertices with
 * ContainsPoint. GetBoundsRelation rejects by bounding box first, then reuses GetRelation on the
 * box as a four-corner polygon. ToXml and ParseXml map to and from a polygon element whose point
 * children hold x and y attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class Polygon
{
    #region  Fields

    private List<Vector2> m_Corners = new List<Vector2>();
    private BoundingBox2 m_BoundingBox = new BoundingBox2();

    #endregion

    #region  Constructors

    /// <summary>
    /// The caller's list is kept by reference, not copied, so later edits to it change this polygon
    /// without updating the bounding box; only AddVertex keeps both in step.
    /// </summary>
    public Polygon(List<Vector2> vertices)
    {
        InitializeCorners(vertices);
        UpdateBoundingBox(vertices);
    }
    public Polygon()
    {
    }

    #endregion

    #region  Properties
    public List<Vector2> GetVertices()
    {
        return m_Corners;
    }
    private void InitializeCorners(List<Vector2> corners)
    {
        this.m_Corners = corners;
    }

    public BoundingBox2 GetIndex()
    {
        return m_BoundingBox;
    }
    private void SetBoundingBox(BoundingBox2 bbox)
    {
        m_BoundingBox = bbox;
    }
    #endregion

    #region  Get Methods

    /// <summary>
    /// Averages the vertex coordinates, which is the vertex mean and not the area centroid; corners
    /// (0,0),(2,0),(2,2),(0,2) give (1,1).
    /// </summary>
    public Vector2 Centroid()
    {
        Vector2 sender = new Vector2();
        foreach (Vector2 point in GetVertices())
        {
            sender.X += point.X;
            sender.Y += point.Y;
        }
        sender.X /= GetVertices().Count;
        sender.Y /= GetVertices().Count;
        return sender;
    }

    /// <summary>
    /// Shoelace formula over every edge including the closing one. The absolute value removes the
    /// winding sign, so the unit square gives 1 either way.
    /// </summary>
    public double Area()
    {
        double sender = 0;
        for (int i = 0; i < GetVertices().Count; ++i)
        {
            sender += (GetVertices()[(i + 1) % GetVertices().Count].X * GetVertices()[(i)].Y)
                -
                (GetVertices()[(i)].X * GetVertices()[(i + 1) % GetVertices().Count].Y);
        }
        return Math.Abs(0.5 * sender);
    }

    /// <summary>
    /// Adds the length of every edge, including the closing edge from the last vertex to the first.
    /// </summary>
    public double Perimeter()
    {
        Vector2 p1 = new Vector2();
        double sender = 0;
        for (int i = 0; i < GetVertices().Count; ++i)
        {
            Vector2 p2 = GetVertices()[(i + 1) % GetVertices().Count];
            p1 = p2;
            sender += p1.DistanceOther(GetVertices()[(i)]);
        }
        return sender;
    }

    public void AddVertex(Vector2 point)
    {
        m_Corners.Add(point);
        m_BoundingBox.AddPoint(point);
    }
    #endregion

    #region  Inclusion methods

    private bool CheckOverlap(Vector2 point)
    {
        if (GetVertices().Count <= 2)
            return false;
        bool sender = false;
        Vector2 p1 = GetVertices()[GetVertices().Count - 1];
        Vector2 p2 = GetVertices()[0];
        double isNorthPoint1 = p1.Y - point.Y;
        for (int i = 1; i < GetVertices().Count; ++i)
        {
            double isNorthPoint2 = p2.Y - point.Y;
            if ((isNorthPoint1 >= 0) != (isNorthPoint2 >= 0))
            {
                if ((p2.Y - point.Y) * (p1.X - p2.X) >= (p2.X - point.X) * (p1.Y - p2.Y) == (isNorthPoint2 >= 0))
                    sender = !sender;
            }
            isNorthPoint1 = isNorthPoint2;
            p1 = p2; p2 = GetVertices()[i];
        }
        return sender;
    }
    /// <summary>
    /// Crossing-number test: toggles for each edge whose half-open x range holds point.X and that
    /// lies above the point, so vertical edges never count. For the unit square and (0.5,0.5), only
    /// the top edge passes, giving true.
    /// </summary>
    public bool ContainsPoint(Vector2 point)
    {
        bool sender = false;
        if (GetVertices().Count < 3)
            return false;
        Vector2 oldPoint = new Vector2(GetVertices()[GetVertices().Count - 1].X, GetVertices()[GetVertices().Count - 1].Y);
        for (int i = 0; i < GetVertices().Count; ++i)
        {
            Vector2 newPoint = new Vector2(GetVertices()[i].X, GetVertices()[i].Y);
            Vector2 p1_;
            Vector2 p2_;
            // Ordering the ends by x lets the side test read as "point below the edge line"
            // whatever the winding.
            if (newPoint.X > oldPoint.X)
            {
                p1_ = oldPoint;
                p2_ = newPoint;
            }
            else
            {
                p1_ = newPoint;
                p2_ = oldPoint;
            }
            if ((newPoint.X < point.X) == (point.X <= oldPoint.X)
                && (point.Y - p1_.Y) * (p2_.X - p1_.X) < (p2_.Y - p1_.Y) * (point.X - p1_.X))
                sender = !sender;
            oldPoint = newPoint;
        }
        return sender;
    }


    #endregion

    #region  Intersection methods

    /// <summary>
    /// Returns 0 as soon as any edge pair crosses or the other polygon contains the checked vertex.
    /// It returns 1 if this polygon contains any vertex of the other, else -1. Touching edges do
    /// not count as crossings because of the tolerance in IntersectSegments.
    /// </summary>
    public int GetRelation(Polygon otherPolygon)
    {
        for (int i = 0; i < m_Corners.Count; ++i)
        {
            Vector2 p11 = m_Corners[i];
            Vector2 p12 = m_Corners[(i + 1) % m_Corners.Count];
            for (int j = 0; j < otherPolygon.GetVertices().Count; ++j)
            {
                Vector2 p21 = otherPolygon.GetVertices()[j];
                Vector2 p22 = otherPolygon.GetVertices()[(j + 1) % otherPolygon.GetVertices().Count];
                Vector2? pInter = Polygon.IntersectSegments(p11, p12, p21, p22);
                if (pInter != null)
                    return 0;
            }
        }
        foreach (Vector2 corner in GetVertices())
        {
            if (otherPolygon.ContainsPoint(GetVertices()[0]))
                return 0;
        }
        foreach (Vector2 corner in otherPolygon.GetVertices())
        {
            if (ContainsPoint(corner))
                return 1;
        }

        return -1;
    }

    /// <summary>
    /// A box that misses the bounding box gives -1 at once, skipping the edge-by-edge work.
    /// </summary>
    public int GetBoundsRelation(BoundingBox2 box)
    {
        if (!m_BoundingBox.Intersects(box))
            return -1;
        Polygon boxPolygon = new Polygon();
        boxPolygon.AddVertex(box.Min);
        boxPolygon.AddVertex(new Vector2(box.Min.X, box.Max.Y));
        boxPolygon.AddVertex(box.Max);
        boxPolygon.AddVertex(new Vector2(box.Max.X, box.Min.Y));
        return GetRelation(boxPolygon);
    }

    #endregion

    /// <summary>
    /// Returns where segment AB crosses segment CD, or null. The perpendicular dot products are 2D
    /// cross products: dAB/denominator is the parameter along CD and dCD/denominator the one along
    /// AB. Both must lie strictly inside the range by the tolerance, which rejects endpoint
    /// contact. Parallel segments give a zero denominator and always return null in the else
    /// branch.
    /// </summary>
    public static Vector2? IntersectSegments
        (Vector2 A, Vector2 B, Vector2 C, Vector2 D)
    {
        Vector2 ab = B - A;
        Vector2 cd = D - C;
        Vector2 ac = C - A;
        double tolerance = 2e-05;
        double dAB = Vector2.Dot(ac, new Vector2(-ab.Y, ab.X));
        double dCD = Vector2.Dot(ac, new Vector2(-cd.Y, cd.X));
        double denominator = Vector2.Dot(ab, new Vector2(-cd.Y, cd.X));
        if (denominator > 0)
        {
            if (dAB < 0 + tolerance || dAB + tolerance > denominator)
                return null;
            if (dCD < 0 + tolerance || dCD + tolerance > denominator)
                return null;
        }
        else
        {
            if (dAB + tolerance > 0 || dAB < denominator + tolerance)
                return null;
            if (dCD + tolerance > 0 || dCD < denominator + tolerance)
                return null;
        }
        double r = dAB / denominator;
        // For A(0,0), B(2,0), C(1,-1), D(1,1): dAB=-2, dCD=-2 and the denominator is -4, so r=0.5
        // and the result is (1,0).
        return C + (D - C) * r;
    }
    #region  Serialize methods

    public XElement ToXml()
    {
        XElement sender = new XElement("polygon");
        foreach (Vector2 point in GetVertices())
        {
            XElement p = new XElement("point");
            p.SetAttributeValue("x", point.X);
            p.SetAttributeValue("y", point.Y);
            sender.Add(p);
        }
        return sender;
    }

    public static Polygon FromXml(string xmlContent)
    {
        return ParseXml(XElement.Parse(xmlContent));
    }

    public static Polygon ParseXml(XElement xmlContent)
    {
        Polygon sender = new Polygon();
        foreach (var point in xmlContent.Elements("point"))
        {
            // A point element missing x or y throws a NullReferenceException here.
            Vector2 tmp = Vector2.StringToPoint(point.Attribute("x").Value + " " + point.Attribute("y").Value);
            sender.AddVertex(tmp);
        }
        return sender;
    }

    #endregion

    #region  Private methods

    private void UpdateBoundingBox(List<Vector2> vertices)
    {
        BoundingBox2 bbox = new BoundingBox2();
        foreach (Vector2 vertix in vertices)
        {
            bbox.AddPoint(vertix);
        }
        m_BoundingBox = bbox;
    }

    #endregion
}
