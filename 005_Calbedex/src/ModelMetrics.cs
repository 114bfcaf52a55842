using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class ModelMetrics
{
    public string Label;
    public double Weight;
    public int ItemCount;
    public int Capacity;
    public int Rank;
    public int Level;
    public double Offset;
    public double Threshold;
}
