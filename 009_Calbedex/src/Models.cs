using System;
using System.Collections.Generic;
using Plugin_AbstractData = Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData;


internal sealed class ExportSettings
{
    public string Title;
    public string Description;
    public string Author;
    public CameraSettings Layout;
    public FilterCriteria Format;
}

/// <summary>
/// Tree node with parent, sibling and first/last child links. Every link is a plain reference, so
/// changing one side of a relation needs the matching side changed too.
/// </summary>
[ByteTag(2)]
[Payload(0)]
internal sealed class ElementNode2
{
    public IntPoint Start;
    public IntPoint End;
    public long Id;
    public double Length;
    public int Level;
    public int Row;
    public int Column;
    public MaterialInfo Material;
    public ElementNode2 Parent;
    public ElementNode2 Left;
    public ElementNode2 Right;
    public ElementNode2 First;
    public ElementNode2 Last;
    public LinkedNode Geometry;
    public ModelKey Properties;
    internal bool IsLocked;
    internal NodeTag Tag;
}

/// <summary>
/// Carries a full list together with the pending additions and removals against it.
/// </summary>
internal sealed class ListSet<T>
{
    public List<T> Items;
    public List<T> Additions;
    public List<T> Removals;
}

internal sealed class Margins
{
    public double Top;
    public double Right;
    public double Bottom;
    public double Left;
}

internal sealed class ChangeEventArgs : EventArgs
{
    public bool IsFirstChange;
    public bool IsLastChange;
}


/// Position of one item in a grid layout. Row and Column give the cell, Width and Height its size,
/// and the offsets shift it within the cell.
/// </summary>
internal sealed class PlacementInfo
{
    public string Name;
    public double Scale;
    public int Row;
    public int Column;
    public int Width;
    public int Height;
    public double OffsetX;
    public double OffsetY;
}

internal sealed class LayoutDefinition
{
    public string Name;
    public string Code;
    public string Description;
    public List<PlacementInfo> Placements;
    public LayoutOptions Options;



/// <summary>
/// The Min/Max limits are nullable; a null limit means that axis is unbounded. There is no MinZ.
/// </summary>
internal sealed class CameraSettings
{
    public string Name;
    public string Description;
    public double X;
    public double Y;
    public double Z;
    public double Scale;
    public double? MinX;
    public double? MinY;
    public double? MaxX;
    public double? MaxY;
    public double? MaxZ;
}

public struct Vector2D3
{
    public double X;
    public double Y;
}

internal sealed class ExportOptions3
{
    public string Name;
    public string Path;
    public bool IsEnabled;
    public bool IsDefault;
}


