// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
/// <summary>An open model. The stand-in reads a plain text model file: one "Key: value" line each
/// (Title, Family, ActiveView, a Room line per room, a View, Template, Sheet or Viewport line per view, an Area line per area, a Wall line per wall); lines
/// starting with # are comments. The model holds its active 3D view.</summary>
public class Document : IDisposable
{
    private readonly List<Element> elements = new List<Element>();
    private long nextId = 1000;

    private Document(Application application, string pathName, Dictionary<string, string> values, List<string> rooms, List<KeyValuePair<string, string>> views)
    {
        Application = application;
        PathName = pathName;
        values.TryGetValue("Title", out string title);
        Title = title ?? Path.GetFileNameWithoutExtension(pathName);
        IsFamilyDocument = values.TryGetValue("Family", out string family) && bool.Parse(family);
        View3D view = AddView3D(false);
        view.Name = values.TryGetValue("ActiveView", out string viewName) ? viewName : "{3D}";
        ActiveView = view;
        PrintManager = new PrintManager(this);
        ProjectInformation = new ProjectInfo(this, new ElementId(nextId++));
        elements.Add(ProjectInformation);
        foreach (string room in rooms)
            AddRoom(room);
        foreach (KeyValuePair<string, string> line in views)
            AddView(line.Key, line.Value);
    }

    /// <summary>A View or Template line: its view type and name, then "@" and its level's elevation in
    /// feet when it stands on a level (views at one elevation share the level); a Sheet line: its
    /// number and name; a Viewport line: a sheet's number and the name of the view placed on it; an Area
    /// line: the name of an area (of zero area); a Wall line: the name of a wall (its geometry one triangle).</summary>
    private void AddView(string kind, string line)
    {
        string[] parts = line.Split('@');
        string[] words = parts[0].Trim().Split(new[] { ' ' }, 2);
        if (kind == "Area")
        {
            elements.Add(new Area(this, new ElementId(nextId++)) { Name = line.Trim(), Category = new Category(new ElementId(BuiltInCategory.OST_Areas), "Areas") });
            return;
        }
        if (kind == "Wall")
        {
            var triangle = new Mesh(new List<XYZ> { XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 0, 1) }, new[] { 0, 1, 2 });
            elements.Add(new HostObject(this, new ElementId(nextId++)) { Name = line.Trim(), Geometry = new GeometryElement(new GeometryObject[] { triangle }) });
            return;
        }
        if (kind == "Viewport")
        {
            View placed = elements.OfType<View>().First(element => element.Name == words[1]);
            elements.OfType<ViewSheet>().First(sheet => sheet.SheetNumber == words[0]).GetAllPlacedViews().Add(placed.Id);
            elements.Add(new Viewport(this, new ElementId(nextId++), placed.Id, new Outline(XYZ.Zero, XYZ.Zero)));
            return;
        }
        ViewType viewType = kind == "Sheet" ? ViewType.DrawingSheet : (ViewType)Enum.Parse(typeof(ViewType), words[0]);
        View view = viewType == ViewType.DrawingSheet ? new ViewSheet(this, new ElementId(nextId++), words[1]) { SheetNumber = words[0] }
            : viewType == ViewType.ThreeD ? new View3D(this, new ElementId(nextId++), words[1], false)
            : viewType == ViewType.FloorPlan ? new ViewPlan(this, new ElementId(nextId++), words[1])
            : new View(this, new ElementId(nextId++), words[1], viewType);
        view.IsTemplate = kind == "Template";
        if (parts.Length > 1)
        {
            double elevation = double.Parse(parts[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            view.GenLevel = elements.OfType<Level>().FirstOrDefault(level => level.Elevation == elevation);
            if (view.GenLevel == null)
            {
                view.GenLevel = new Level(this, new ElementId(nextId++), elevation);
                elements.Add(view.GenLevel);
            }
        }
        elements.Add(view);
    }

    /// <summary>A room line: its name, then "@" and its level's elevation in feet when it stands on a level.</summary>
    private void AddRoom(string line)
    {
        string[] parts = line.Split('@');
        Autodesk.Revit.DB.Architecture.Room room = new Autodesk.Revit.DB.Architecture.Room(this, new ElementId(nextId++))
        {
            Name = parts[0].Trim(),
            Category = new Category(new ElementId(BuiltInCategory.OST_Rooms), "Rooms")
        };
        if (parts.Length > 1)
        {
            Level level = new Level(this, new ElementId(nextId++), double.Parse(parts[1].Trim(), System.Globalization.CultureInfo.InvariantCulture));
            elements.Add(level);
            room.Level = level;
        }
        elements.Add(room);
    }

    public Application Application { get; }

    public string PathName { get; }

    public string Title { get; }

    public bool IsFamilyDocument { get; }

    public BindingMap ParameterBindings { get; } = new BindingMap();

    public bool IsReadOnly { get; set; }

    /// <summary>True for a model with no file of its own (opened detached from its central model).</summary>
    public bool IsDetached { get; }

    public bool IsModified { get; set; }

    /// <summary>A stand-in document stays valid: it is never closed.</summary>
    public bool IsValidObject => true;

    public ProjectInfo ProjectInformation { get; }

    public View ActiveView { get; }

    public ProjectLocation ActiveProjectLocation { get; } = new ProjectLocation();

    public PrintManager PrintManager { get; }

    public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

    internal static Document Open(Application application, string fileName)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        List<string> rooms = new List<string>();
        List<KeyValuePair<string, string>> views = new List<KeyValuePair<string, string>>();
        foreach (string line in File.ReadAllLines(fileName))
        {
            int colon = line.IndexOf(':');
            if (line.TrimStart().StartsWith("#") || colon < 0)
            {
                continue;
            }
            string key = line.Substring(0, colon).Trim();
            if (key == "Room")
                rooms.Add(line.Substring(colon + 1));
            else if (key == "View" || key == "Template" || key == "Sheet" || key == "Viewport" || key == "Area" || key == "Wall")
                views.Add(new KeyValuePair<string, string>(key, line.Substring(colon + 1)));
            else
                values[key] = line.Substring(colon + 1).Trim();
        }
        return new Document(application, Path.GetFullPath(fileName), values, rooms, views);
    }

    /// <summary>Saves the model under another name: writes its model file there.</summary>
    public void SaveAs(string filepath, SaveAsOptions options)
    {
        if (File.Exists(filepath) && !options.OverwriteExistingFile)
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file exists: " + filepath);
        File.WriteAllText(filepath, "Title: " + Title + "\nFamily: " + IsFamilyDocument + "\n");
    }

    /// <summary>Updates the model after changes; the stand-in's model has nothing to recompute.</summary>
    public void Regenerate()
    {
    }

    public Element GetElement(ElementId id) => elements.FirstOrDefault(element => element.Id == id);

    public Element GetElement(string uniqueId) => elements.FirstOrDefault(element => element.UniqueId == uniqueId);

    public Units GetUnits() => new Units(UnitSystem.Metric);

    public ElementId GetDefaultElementTypeId(ElementTypeGroup group)
    {
        ViewFamilyType type = elements.OfType<ViewFamilyType>().FirstOrDefault();
        if (type == null)
        {
            type = new ViewFamilyType(this, new ElementId(nextId++));
            elements.Add(type);
        }
        return type.Id;
    }

    internal IEnumerable<Element> GetElements() => elements;

    internal View3D AddView3D(bool perspective)
    {
        View3D view = new View3D(this, new ElementId(nextId++), "{3D}", perspective);
        elements.Add(view);
        return view;
    }

    public ICollection<ElementId> Delete(ElementId elementId)
    {
        int removed = elements.RemoveAll(element => element.Id == elementId);
        IsModified |= removed > 0;
        return removed > 0 ? new List<ElementId> { elementId } : new List<ElementId>();
    }

    internal RevitLinkType AddLinkType(ModelPath path)
    {
        RevitLinkType link = new RevitLinkType(this, new ElementId(nextId++), path);
        elements.Add(link);
        IsModified = true;
        return link;
    }

    internal RevitLinkInstance AddLinkInstance()
    {
        RevitLinkInstance instance = new RevitLinkInstance(this, new ElementId(nextId++));
        elements.Add(instance);
        IsModified = true;
        return instance;
    }

    internal PrintSetting AddPrintSetting(string name)
    {
        PrintSetting setting = new PrintSetting(this, new ElementId(nextId++), name);
        elements.Add(setting);
        return setting;
    }

    internal ViewSheetSet AddViewSheetSet(string name)
    {
        ViewSheetSet set = new ViewSheetSet(this, new ElementId(nextId++)) { Name = name };
        elements.Add(set);
        return set;
    }

    public bool IsWorkshared { get; }

    public bool IsModifiable { get; }

    /// <summary>Exports the views to folder/name.dwg (here an empty file per call); false when the folder is missing.</summary>
    public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options) => WriteExport(folder, name + ".dwg");

    public bool Export(string folder, string name, ViewSet views, DWFXExportOptions options) => WriteExport(folder, name + ".dwfx");

    public bool Export(string folder, string name, ViewSet views, DWFExportOptions options) => WriteExport(folder, name + ".dwf");

    private static bool WriteExport(string folder, string fileName)
    {
        if (!Directory.Exists(folder))
            return false;
        File.WriteAllBytes(Path.Combine(folder, fileName), new byte[0]);
        return true;
    }

    /// <summary>Writes the image of the view to the options' file path (here an empty file).</summary>
    public void ExportImage(ImageExportOptions options)
    {
        if (options.ExportRange != ExportRange.SetOfViews)
        {
            System.IO.File.WriteAllBytes(options.FilePath, new byte[0]);
            return;
        }
        foreach (ElementId viewId in options.GetViewsAndSheets())
            System.IO.File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(options.FilePath), Path.GetFileNameWithoutExtension(options.FilePath) + ImageExportOptions.GetFileName(this, viewId) + Path.GetExtension(options.FilePath)), new byte[0]);
    }

    /// <summary>Releases the API object; the model stays open in the host.</summary>
    public void Dispose()
    {
    }
}
}
