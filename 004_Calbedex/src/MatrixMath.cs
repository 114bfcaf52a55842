/*
 * Builds 4x4 camera matrices of doubles in a row-vector layout with translation in the fourth row:
 * a look-at view matrix and a symmetric perspective frustum. It also converts between a focal
 * length and a field-of-view angle in radians.
 */
using System;

internal sealed class MatrixMath
{
    public static Matrix2 CreateLookAt(Vector3 eye, Vector3 target)
    {
        Vector3 direction = (eye - target).Normalize();
        // When the view direction is within about 18 degrees of vertical (|Y| at least 0.95),
        // world Y is nearly parallel to it, so X is used as up; e.g. eye (0,10,0) over the origin
        // gives direction (0,1,0) and up (1,0,0).
        return CreateLookAt(eye, target, direction.Y > -0.95 && direction.Y < 0.95 ? new Vector3(0d, 1d, 0d) : new Vector3(1d, 0d, 0d));
    }

    public static Matrix2 CreateLookAt(Vector3 eye, Vector3 target, Vector3 up)
    {
        Matrix2 result = Matrix2.Zero();
        Vector3 zAxis = (eye - target).Normalize();
        Vector3 xAxis = Vector3.Cross(up, zAxis).Normalize();
        // zAxis points from target to eye, so the camera looks along negative z; yAxis needs no
        // normalizing because zAxis and xAxis are unit length and perpendicular.
        Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
        result.M11 = xAxis.X;
        result.M12 = yAxis.X;
        result.M13 = zAxis.X;
        result.M14 = 0d;
        result.M21 = xAxis.Y;
        result.M22 = yAxis.Y;
        result.M23 = zAxis.Y;
        result.M24 = 0d;
        result.M31 = xAxis.Z;
        result.M32 = yAxis.Z;
        result.M33 = zAxis.Z;
        result.M34 = 0d;
        // Each translation term is minus the eye's projection on that axis, which moves the eye to
        // the origin.
        result.M41 = -xAxis.Dot(eye);
        result.M42 = -yAxis.Dot(eye);
        result.M43 = -zAxis.Dot(eye);
        result.M44 = 1d;
        return result;
    }

    public static double ComputeFieldOfView(double focalLength)
    {
        // f = 1 gives 2*atan(1) = pi/2, a 90-degree view; ComputeCotangent of that angle returns
        // 1, so the two functions undo each other.
        return 2d * Math.Atan(1d / focalLength);
    }

    public static double ComputeCotangent(double angle)
    {
        return 1d / Math.Tan(angle * 0.5);
    }

    public static Matrix2 CreateFrustum(double aspectRatio, double focalLength, double near, double far)
    {
        Matrix2 result = Matrix2.Zero();
        // top = near/f with symmetric sides, so both offsets are zero; e.g. aspect 2, f 1, near 1
        // gives top 1, right 2, scaleX 0.5, scaleY 1.
        double top = near * (1d / focalLength);
        double bottom = -top;
        double left = bottom * aspectRatio;
        double right = top * aspectRatio;
        double scaleX = 2d * near / (right - left);
        double scaleY = 2d * near / (top - bottom);
        double offsetX = (right + left) / (right - left);
        double offsetY = (top + bottom) / (top - bottom);
        // With M34 = -1 the clip w becomes -z, so z = -near maps to depth 0 and z = -far to depth
        // 1; far must differ from near.
        double depthScale = -far / (far - near);
        double depthOffset = -far * near / (far - near);
        result.M11 = scaleX;
        result.M12 = 0d;
        result.M13 = offsetX;
        result.M14 = 0d;
        result.M21 = 0d;
        result.M22 = scaleY;
        result.M23 = offsetY;
        result.M24 = 0d;
        result.M31 = 0d;
        result.M32 = 0d;
        result.M33 = depthScale;
        result.M34 = -1d;
        result.M41 = 0d;
        result.M42 = 0d;
        result.M43 = depthOffset;
        result.M44 = 0d;
        return result;
    }
}
