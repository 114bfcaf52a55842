/*
 * Plain data classes with public fields and no logic. They describe named bundles of items,
 * work-item trees linked by child lists and a parent reference, and model entries with camera and
 * metadata grouped into a versioned bundle.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class DataBundle
{
    public string Name;
    public string Code;
    public string Label;
    public List<BundleItem> Items;
    public BundleSettings Settings;
}

internal sealed class WorkItem
{
    public string Title;
    public List<WorkItemNode> Children;
    public bool IsExpanded;
    public bool IsSelected;
    public WorkItemNode Parent;
    public string Description;
}

internal sealed class ModelEntry
{
    public string Id;
    public string Name;
    public string Path;
    public CameraState Camera;
    public ModelMetadata Metadata;
}

internal sealed class ModelBundle
{
    public bool IsLoaded;
    public List<ModelEntry> Models;
    public List<DataBundle> Groups;
    public string Version;
}

internal sealed class ModelMetadata
{
    public string Format;
    public List<string> Tags;
}
