using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class ModelBundle
{
    public string Title;
    public string Location;
    public string Revision;
    public List<ModelMetrics> Models;
    public ProjectSettings Settings;
}
