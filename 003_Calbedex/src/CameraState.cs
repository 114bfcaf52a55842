using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class CameraState
{
    public string Name;
    public string Id;
    public double X;
    public double Y;
    public double Z;
    public double Scale;
    /// <summary>
    /// A null angle, field of view or distance means no value was given, which differs from zero.
    /// </summary>
    public double? Pitch;
    public double? Yaw;
    public double? Roll;
    public double? FieldOfView;
    public double? Distance;
}
