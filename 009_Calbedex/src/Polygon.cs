/*
 * Keeps a vertex list, read as a closed ring, and a bounding box that the list constructor and
 * AddVertex grow one vertex at a time. Area, perimeter, containment and segment crossing all work
 * over that ring. GetRelation combines crossing and containment tests, and GetRelationToRect runs
 * a bounding-box rejection before calling it. FromXml rebuilds a polygon through AddVertex, so its
 * bounds are grown again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

// Disable warning..
#pragma warning disable IDE1006

// Calbedex : Lớp đường bao
internal sealed class Polygon
{
    /// <summary>
    /// The given list is kept as is, not copied, so later changes the caller makes to it bypass the
    /// bounds.
    /// </summary>
    public Polygon(List<Vector2> points)
    {
        SetVertices(points);
        foreach (Vector2 vec in points)
        {
            LimitRange.Expand(vec);
        }
    }

    public Polygon()
    {
    }

    public List<Vector2> GetVertices()
    {
        return ListVec;
    }

    private void SetVertices(List<Vector2> points)
    {
        ListVec = points;
    }

    public BoundingBox GetBounds()
    {
        return LimitRange;
    }

    private void SetBounds(BoundingBox bounds)
    {
        LimitRange = bounds;
    }

    // Calbedex o: Tính trung tâm của đường bao
    public Vector2 GetCentroid()
    {
        // Averages the vertex coordinates rather than weighting by area: (0,0), (2,0), (2,2) gives
        // (4/3, 2/3).
        var centroid = new Vector2(0, 0);
        foreach (Vector2 vertex in GetVertices())
        {
            centroid.X += vertex.X;
            centroid.Y += vertex.Y;
        }
        centroid.X /= GetVertices().Count;
        centroid.Y /= GetVertices().Count;
        return centroid;
    }

    // Calbedex o: Tính diện tích của đường bao
    public double GetArea()
    {
        var sum = 0d;
        var index = 0;
        while (index < GetVertices().Count)
        {
            // Shoelace term, with the next index wrapping to 0. For the unit square
            // (0,0),(1,0),(1,1),(0,1) the terms are 0, -1, -1, 0, so the sum is -2 and the area is
            // 1. Math.Abs makes the result the same for either winding order.
            sum += GetVertices()[(index + 1) % GetVertices().Count].X * GetVertices()[index].Y - GetVertices()[index].X * GetVertices()[(index + 1) % GetVertices().Count].Y;
            index++;
        }

        return Math.Abs(0.5 * sum);
    }

    // Calbedex o: Tính tổng chiều dài của đường bao
    public double GetPerimeter()
    {
        var total = 0d;
        var index = 0;
        while (index < GetVertices().Count)
        {
            var previous = total;
            // The modulo makes the last step the closing edge back to the first vertex.
            var next = GetVertices()[(index + 1) % GetVertices().Count];
            total = previous + next.DistanceTo(GetVertices()[index]);
            index++;
        }

        return total;
    }

    // Calbedex : Phương thức thêm các Vector2 tính toán được vào bên trong class bao ( class mới để dễ tracking )
    public void AddVertex(Vector2 vec)
    {
        ListVec.Add(vec);
        LimitRange.Expand(vec);
    }

    // Calbedex o: Kiểm tra một điểm có nằm
    private bool IsInsideByCrossing(Vector2 vec)
    {
        // Fewer than three vertices enclose nothing, so no point is inside.
        if (GetVertices().Count <= 2)
        {
            return false;
        }

        var answer = false;
        var vec2 = GetVertices()[GetVertices().Count - 1];
        var vec3 = GetVertices()[0];
        var vecc = vec2.Y >= vec.Y;
        for (var i = 1; i < GetVertices().Count; i++)
        {
            var vecvec = vec3.Y >= vec.Y;

            // An edge counts when its ends straddle the horizontal line through the point and the
            // cross-product comparison puts the point on the side that matches vecvec. Each
            // counted edge flips the even-odd result.
            if (vecc != vecvec && (vec3.Y - vec.Y) * (vec2.X - vec3.X) >= (vec3.X - vec.X) * (vec2.Y - vec3.Y) == vecvec)
            {
                answer = !answer;
            }

            vecc = vecvec;
            vec2 = vec3;
            vec3 = GetVertices()[i];
        }

        return answer;
    }

    // Calbedex o:Kiểm tra một điểm có nằm
    public bool ContainsPoint(Vector2 vec)
    {
        var answer = false;
        if (GetVertices().Count < 3)
        {
            return false;
        }
        Vector2 vec2 = new (GetVertices()[GetVertices().Count - 1].X, GetVertices()[GetVertices().Count - 1].Y);
        for (var i = 0; i < GetVertices().Count; i++)
        {
            Vector2 item = new(GetVertices()[i].X, GetVertices()[i].Y);
            Vector2 vec3, vec4;
            if (item.X > vec2.X)
            {
                vec3 = vec2;
                vec4 = item;
            }
            else
            {
                vec3 = item;
                vec4 = vec2;
            }

            // The first test holds when the point's X falls in the edge's half-open X span, so a
            // vertex shared by two edges is counted once. The second test holds when the point
            // lies below the edge line, with vec3 as the edge's left end. For the unit square and
            // (0.5, 0.5), only the top edge passes, giving true.
            if ((item.X < vec.X == vec.X <= vec2.X) & ((vec.Y - vec3.Y) * (vec4.X - vec3.X) < (vec4.Y - vec3.Y) * (vec.X - vec3.X)))
            {
                answer = !answer;
            }

            vec2 = item;
        }

        return answer;
    }

    // Calbedex o: Kiểm tra một Giao điểm
    public int GetRelation(Polygon other)
    {
        // Any proper edge crossing returns 0. Without one, either polygon may lie wholly inside
        // the other, or they are apart.
        for (var i = 0; i < ListVec.Count; i++)
        {
            var pt = ListVec[i];
            var pt2 = ListVec[(i + 1) % ListVec.Count];
            for (var j = 0; j < other.GetVertices().Count; j++)
            {
                var pt3 = other.GetVertices()[j];
                var pt4 = other.GetVertices()[(j + 1) % other.GetVertices().Count];

                Vector2? posCheck = IntersectSegments(pt, pt2, pt3, pt4);

                if (posCheck != null)
                {
                    return 0;
                }
            }
        }

        if (GetVertices().Count > 0)
        {
            // If this polygon's first vertex is inside other, this lies within other, which also
            // gives 0.
            if (other.ContainsPoint(GetVertices()[0]))
            {
                return 0;
            }
        }

        foreach (Vector2 vec in other.GetVertices())
        {
            // A vertex of other inside this means other lies within this, giving 1.
            if (ContainsPoint(vec))
            {
                return 1;
            }
        }

        return -1;
    }

    // Calbedex o: Kiểm tra quan hệ với một hình chữ nhật
    public int GetRelationToRect(BoundingBox rect)
    {
        if (!LimitRange.Intersects(rect))
        {
            return -1;
        }
        Polygon rectangle = new();
        // Corners are added in ring order so that consecutive vertices form the four sides and not
        // the diagonals.
        rectangle.AddVertex(rect.Min);
        rectangle.AddVertex(new Vector2(rect.Min.X, rect.Max.Y));
        rectangle.AddVertex(rect.Max);
        rectangle.AddVertex(new Vector2(rect.Max.X, rect.Min.Y));
        return GetRelation(rectangle);
    }

    // Calbedex : Toán tử giao điểm tính bởi đặt điểm truyền vào 4 điểm và tính lại đâu là giao điểm
    public static Vector2? IntersectSegments(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        Vector2 d1 = p2 - p1;
        Vector2 d2 = p4 - p3;
        var delta = p3 - p1;
        var eps = 2E-05;

        // s, t and deno are 2D cross products. s/deno is the position along p3 to p4, and t/deno
        // is the position along p1 to p2.
        var s = Vector2.Dot(delta, new Vector2(-d1.Y, d1.X));
        var t = Vector2.Dot(delta, new Vector2(-d2.Y, d2.X));
        var deno = Vector2.Dot(d1, new Vector2(-d2.Y, d2.X));

        // Both s and t must lie strictly between 0 and deno by the eps margin, so segments that
        // only touch at endpoints give null, as do parallel ones (with deno 0 the else branch
        // always returns). For (0,0)-(2,2) and (0,2)-(2,0): s = t = 4, deno = 8, r = 0.5, result
        // (1,1).
        if (deno > 0)
        {
            if (s < 0 + eps || s + eps > deno)
            {
                return default;
            }

            if (t < 0 + eps || t + eps > deno)
            {
                return default;
            }
        }
        else
        {
            if (s + eps > 0 || s < deno + eps)
            {
                return default;
            }

            if (t + eps > 0 || t < deno + eps)
            {
                return default;
            }
        }

        var r = s / deno;

        return p3 + ((p4 - p3) * r);
    }

    // Calbedex o: Tạo dữ liệu xml của đường bao
    public XElement ToXml()
    {
        var answer = new XElement("borderPos");
        foreach (Vector2 vec in GetVertices())
        {
            var element = new XElement("eachPos");
            element.SetAttributeValue("px", vec.X);
            element.SetAttributeValue("py", vec.Y);
            answer.Add(element);
        }

        return answer;
    }

    // Calbedex : Lấy đường bao từ chuỗi xml
    public static Polygon FromXmlString(string str)
    {
        return FromXml(XElement.Parse(str));
    }

    // Calbedex : Gán đường bao xml
    public static Polygon FromXml(XElement element)
    {
        var answer = new Polygon();
        foreach (XElement xml in element.Elements("eachPos"))
        {
            // A missing px or py makes Attribute return null, and .Value then throws.
            var vec = Vector2.Parse(xml.Attribute("px").Value + string.Empty + xml.Attribute("py").Value);
            answer.AddVertex(vec);
        }

        return answer;
    }

    // Disable warning..
#pragma warning disable IDE0044
    private List<Vector2> ListVec = [];
    private BoundingBox LimitRange = new ();
#pragma warning restore IDE0044
}

#pragma warning restore IDE1006
