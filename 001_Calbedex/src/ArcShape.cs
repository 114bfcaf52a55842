/*
 * Models an elliptical arc by its center, rotation, two radii, start and end parameter angles in
 * radians, and two profile indices. It is built from a split text record, from XML or directly.
 * Collect samples the arc into line segments, and ToString prints them. Initialize widens a Bounds
 * with the end points and with the axis extremes that fall inside the sweep. The other overrides
 * move, scale or turn the arc in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed class ArcShape : LayoutElement
{
    public ArcShape(Point2D p, double a, double r1, double r2, double s1, double s2, int p1, int p2)
    {
        this.Center = p;
        this.Rotation = a;
        this.RadiusX = r1;
        this.RadiusY = r2;
        this.StartAngle = s1;
        this.EndAngle = s2;
        this.FirstIndex = p1;
        this.LastIndex = p2;
    }

    /// <summary>
    /// Index 0 is skipped: 1-2 are the center, 3 the rotation, 4-5 the radii, 6-7 the start and end
    /// angles and 8-9 the two indices, so the array needs at least ten entries.
    /// </summary>
    public static ArcShape Parse(string[] parameters)
    {
        var ret = new ArcShape(new Point2D(double.Parse(parameters[1], Culture.InvariantCulture2), double.Parse(parameters[2], Culture.InvariantCulture2)), double.Parse(parameters[3], Culture.InvariantCulture2), double.Parse(parameters[4], Culture.InvariantCulture2), double.Parse(parameters[5], Culture.InvariantCulture2), double.Parse(parameters[6], Culture.InvariantCulture2), double.Parse(parameters[7], Culture.InvariantCulture2), int.Parse(parameters[8]), int.Parse(parameters[9]));
        return ret;
    }

    public override string ToString()
    {
        // Collect with no bounds uses the default 0.15 step and always adds points in pairs, so
        // points[i + 1] always exists.
        var points = new List<Point2D>();
        var profileIds = new List<int>();

        this.Collect(ref points, ref profileIds, null);
        var ret = new StringBuilder();
        for (var i = 0; i < points.Count; i += 2)
        {
            ret.Append("- " + points[i].X + "," + points[i].Y + "," + points[i + 1].X + "," + points[i +1].Y + ",");
        }
        return ret.ToString();
    }

    public override void AddItem(Point2D offset)
    {
        this.Center += offset;
    }

    public override void SetScale(double scale)
    {
        // Scales about the origin; Rotation and the angles stay unchanged, since a uniform scale
        // keeps angles.
        this.Center = this.Center * scale;
        this.RadiusX *= scale;
        this.RadiusY *= scale;
    }

    /// <summary>
    /// Rotates the center about translation and turns Rotation; the start and end angles are
    /// measured in the ellipse's own frame, so the arc turns rigidly; no scaling happens here.
    /// </summary>
    public override void SetScaleFor(double angle, Point2D translation)
    {
        this.Center = this.Center.Rotate(angle, translation);
        this.Rotation += angle;
    }

    public override void Initialize(Bounds p)
    {
        p.AddMeasurePoint(face(this.StartAngle));

        p.AddMeasurePoint(face(this.EndAngle));

        // The sweep is normalized into [0, 2π). Start 0 and End 2π would normalize to 0, so a raw
        // sweep of 2π or more is forced to 2π, meaning the whole ellipse.
        var posAngleRange = toPosAngle(this.EndAngle - this.StartAngle);

        if (this.EndAngle - this.StartAngle >= 2 * Math.PI)
        {
            posAngleRange = 2 * Math.PI;
        }

        var epsilon = 0.0001;

        // At a multiple of π/2 the axis ends are the extremes, and tan(Rotation) below would be 0
        // or unbounded. The remainder keeps Rotation's sign, so both +π/2 and -π/2 are tested.
        if (Math.Abs(this.Rotation % (Math.PI / 2)) < epsilon || Math.Abs(this.Rotation % (Math.PI / 2) - Math.PI / 2) < epsilon || Math.Abs(this.Rotation % (Math.PI / 2) + Math.PI / 2) < epsilon)
        {
            for (var angle = 0d; angle < 2 * Math.PI; angle += Math.PI / 2)
            {
                if (toPosAngle(angle - this.StartAngle) <= posAngleRange)
                {
                    p.AddMeasurePoint(this.face(angle));
                }
            }
            return;
        }

        // This is where the derivative of the rotated x, RadiusX·cos t·cos φ − RadiusY·sin t·sin
        // φ, is zero: tan t = −(RadiusY/RadiusX)·tan φ. Adding π to t gives the opposite x
        // extreme.
        var theAngle = Math.Atan(- this.RadiusY / this.RadiusX * Math.Tan(this.Rotation));
        if (toPosAngle(theAngle - this.StartAngle) <= posAngleRange)
        {
            p.AddMeasurePoint(face(theAngle));
        }
        theAngle += Math.PI;
        if (toPosAngle(theAngle - this.StartAngle) <= posAngleRange)
        {
            p.AddMeasurePoint(face(theAngle));
        }
        // The same is done for the rotated y, RadiusX·cos t·sin φ + RadiusY·sin t·cos φ, whose
        // extremes satisfy tan t = (RadiusY/RadiusX)/tan φ.
        theAngle = Math.Atan(this.RadiusY / this.RadiusX / Math.Tan(this.Rotation));
        if (toPosAngle(theAngle - this.StartAngle) <= posAngleRange)
        {
            p.AddMeasurePoint(face(theAngle));
        }
        theAngle += Math.PI;
        if (toPosAngle(theAngle - this.StartAngle) <= posAngleRange)
        {
            p.AddMeasurePoint(face(theAngle));
        }
    }

    public override bool IsValid()
    {
        return false;
    }

    private Point2D face(double angle)
    {
        var ret = new Point2D(this.RadiusX * Math.Cos(angle), this.RadiusY * Math.Sin(angle));
        ret.Rotate(this.Rotation);
        return ret + this.Center;
    }

    // Make this angle a positive angle in radians.
    private double toPosAngle(double snowflakedAngle)
    {
        // C# % keeps the sign of the dividend, so the first step gives a value in (−2π, 2π).
        // Adding 2π and taking % again lands in [0, 2π); for example, −π/2 becomes 3π/2.
        snowflakedAngle = snowflakedAngle % (Math.PI * 2);
        return (snowflakedAngle + (Math.PI * 2)) % (Math.PI * 2);
    }

    public override XElement ToXml(bool writeHerestToRest, int decimals = 5)
    {
        var deci = LayoutElement.Indent(decimals);
        // Only the center uses the decimals argument. Profile2 is written only when
        // writeHerestToRest is true, because XElement skips null content.
        var ret = new XElement("arc", new XAttribute("O", this.Center.ToString(deci)), new XAttribute("Radius1", this.RadiusX.ToString(Culture.InvariantCulture2)),
            new XAttribute("Radius2", this.RadiusY.ToString(Culture.InvariantCulture2)), new XAttribute("Angle", this.Rotation.ToString(Culture.InvariantCulture2)),
            new XAttribute("Start1", this.StartAngle.ToString(Culture.InvariantCulture2)), new XAttribute("End1", this.EndAngle.ToString(Culture.InvariantCulture2)),
            new XAttribute("Profile1", this.FirstIndex.ToString()), writeHerestToRest ? new XAttribute("Profile2", this.LastIndex.ToString()) : null);
        return ret;
    }

    internal static ArcShape FromXml(XElement arc, int rest2)
    {
        // A missing or unparsable Profile1 leaves FirstIndex at 0. LastIndex always comes from
        // rest2, never from the XML.
        var p1 = 0;
        if (arc.Attribute("Profile1") != null)
        {
            int.TryParse(arc.Attribute("Profile1").Value, out p1);
        }
        var ret = new ArcShape(Point2D.CreateFromString(arc.Attribute("O").Value), double.Parse(arc.Attribute("Angle").Value, Culture.InvariantCulture2),
            double.Parse(arc.Attribute("Radius1").Value, Culture.InvariantCulture2), double.Parse(arc.Attribute("Radius2").Value, Culture.InvariantCulture2), double.Parse(arc.Attribute("Start1").Value, Culture.InvariantCulture2),
            double.Parse(arc.Attribute("End1").Value, Culture.InvariantCulture2), p1, rest2);

        return ret;
    }


    /// <summary>
    /// Collects the outline as line segments.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <param name="profileIds">The profile ids.</param>
    /// <param name="bounds">The bounds that set the step size, or null.</param>
    public override void Collect(ref List<Point2D> points, ref List<int> profileIds, Bounds bounds)
    {
        // The swap and reflection give theta = π − EndAngle and an end of π − StartAngle. With X
        // negated below, each sample is the rotated ellipse point at t = π − theta, so the arc is
        // walked from EndAngle back to StartAngle.
        var deltaSnow = this.EndAngle;
        var theta = this.StartAngle;
        var hest = deltaSnow;
        var tomat = theta;
        theta = hest;
        deltaSnow = tomat;
        theta = Math.PI - theta;
        deltaSnow = Math.PI - deltaSnow;

        // A reflected start at or past the end means the sweep wraps, so a full turn is added.
        // Equal angles therefore give the whole ellipse, which is 42 segments at the 0.15 step.
        if (theta >= deltaSnow)
        {
            deltaSnow += Math.PI * 2;
        }

        var c = Math.Cos(theta) * this.RadiusX;
        var s = Math.Sin(theta) * this.RadiusY;
        var cs = Math.Cos(this.Rotation);
        var ss = Math.Sin(this.Rotation);
        var pt = new Point2D
        {
            X = -(cs * c + ss * s),
            Y = cs * s - ss * c
        };
        // With bounds, a RadiusX above 2% of the larger extent gets 0.05 steps and one below 0.1%
        // gets 0.3 steps. For example, an extent of 100 with RadiusX 3 gives 0.05.
        var maxRad = 0.15;
        if (bounds != null)
        {
            var diff = bounds.Max - bounds.Min;
            var maxSize = Math.Max(diff.X, diff.Y);
            if (this.RadiusX > maxSize * 0.02)
            {
                maxRad = 0.05f;
            }
            else if (this.RadiusX < maxSize * 0.001)
            {
                maxRad = 0.3f;
            }
        }
        // Each pass adds one segment: two points, plus FirstIndex twice as their profile ids. The
        // last step is clamped to the end, so a π/2 sweep at 0.15 gives 10 full steps plus one of
        // about 0.071, for 11 segments.
        while (theta < deltaSnow)
        {
            profileIds.Add(this.FirstIndex);
            profileIds.Add(this.FirstIndex);
            points.Add(this.Center + pt);
            theta += maxRad;
            if (theta > deltaSnow)
            {
                theta = deltaSnow;
            }
            c = Math.Cos(theta) * this.RadiusX;
            s = Math.Sin(theta) * this.RadiusY;
            pt.X = -(cs * c + ss * s);
            pt.Y = cs * s - ss * c;

            points.Add(this.Center + pt);
        }
    }

    public Point2D Center;

    public double RadiusX;

    public double RadiusY;

    public double Rotation;

    public double StartAngle;

    public double EndAngle;


}
