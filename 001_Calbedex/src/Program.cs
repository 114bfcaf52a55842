using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Assets.Columns;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using API_method = App.Assets.Columns.ElementIdInputWindow;
using DialogHost = WindowManager;

public sealed class PaletteColor
{
    private int _LocationId;

    public int GetIndex()
    {
        return _LocationId;
    }

    public void SetIndex(int value)
    {
        _LocationId = value;
    }

    private Color _StatusColor;

    public Color GetColor()
    {
        return _StatusColor;
    }

    public void SetColor(Color value)
    {
        _StatusColor = value;
    }

    public bool IsValid()
    {
        // A null colour counts as invalid rather than throwing.
        return GetColor()?.IsValid ?? false;
    }

    public override string ToString()
    {
        // Each channel is -1 when the colour is null or invalid, so invalid colours format as -1,
        // -1, -1.
        var r = GetColor() != null && GetColor().IsValid ? GetColor().Red : -1;
        var g = GetColor() != null && GetColor().IsValid ? GetColor().Green : -1;
        var b = GetColor() != null && GetColor().IsValid ? GetColor().Blue : -1;
        return string.Format(StringResolver.Resolve(539542886), r, g, b);
    }

    public static bool AreEqual(PaletteColor a, PaletteColor b)
    {
        // Two missing colours compare equal whatever their indexes are; a colour that is present
        // always differs from a missing one.
        if (a?.GetColor() == null && b?.GetColor() == null) return true;
        if (a?.GetColor() == null || b?.GetColor() == null || a.GetColor().IsValid != b.GetColor().IsValid) return false;
        // Two invalid colours have no readable channels, so only the indexes are compared.
        if (!a.GetColor().IsValid) return a.GetIndex() == b.GetIndex();
        // Two colours are equal only when they agree in validity, in all three RGB channels and in
        // their index.
        return a.GetColor().Red == b.GetColor().Red && a.GetColor().Green == b.GetColor().Green && a.GetColor().Blue == b.GetColor().Blue && a.GetIndex() == b.GetIndex();
    }
}

/// <summary>
/// Shows and selects elements of the active Revit document
/// </summary>
public sealed class ElementSelector2
{
    private readonly Document Doc;

    private readonly UIApplication UIApp;

    private readonly API_method api_method;

    /// <summary>
    /// Guid pr. Element -> Caching to allow for better performance when we try to retrieve
    /// Id -> Element one by one
    /// </summary>
    private Dictionary<Guid, ElementId> m_GuidToElementIdCache;

    /// <summary>
    /// The document is captured once, so this selector keeps working on the document that was
    /// active when it was created.
    /// </summary>
    public ElementSelector2(UIApplication uiApplication)
    {
        this.Doc = uiApplication.ActiveUIDocument.Document;
        api_method = new API_method(this);
        UIApp = uiApplication;
    }

    public void ResetFilter()
    {
        DialogHost.GetInstance().Show(api_method, null, null);
    }

    /// <summary>
    /// Shows the elements with the given unique ids
    /// </summary>
    public void ShowElementsByUniqueId(string[] item)
    {
        // Unique ids that are not found are left out, so only found elements are shown.
        var elem = item.Select(a => Doc.GetElement(a)).Where(e => e != null).ToArray();
        if (elem == null || !CollectionHelpers.HasElements(elem))
        {
            throw new Exception(string.Format(StringResolver.Resolve(539543142), string.Join(", ", item)));
        }

        // A single view is opened instead of being shown, because a view cannot be zoomed to like
        // a model element.
        if (elem.Length == 1)
        {
            var v = elem[0] as View;
            if (v != null)
            {
                //Open up the View when clicking it in the DataTreeMenu
                UIApp.ActiveUIDocument.ActiveView = v;
                UIApp.ActiveUIDocument.RefreshActiveView();
                return;
            }
        }

        NavigateToElement(elem.Select(to => to.Id).ToList());
    }

    public void ShowElementsByIds(string[] IdList)
    {
        StringBuilder sb = new StringBuilder(StringResolver.Resolve(539543115));
        // Counts the ids that were not found; as a Byte it wraps back to zero after 255 misses.
        Byte countOfFound = 0;

        List<ElementId> idsForShowingInRevit = new List<ElementId>(IdList.Length);

        for (int i = 0; i < IdList.Length; i++)
        {
            // An id that does not parse as a number is reported as not found rather than throwing.
            if (long.TryParse(IdList[i], out long parsedId))
            {
                var elem = Doc.GetElement(ElementIdExtensions.ToElementId(parsedId))?.Id;
                if (elem == null)
                {
                    sb.Append(parsedId.ToString() + StringResolver.Resolve(539542952));
                    countOfFound++;
                    continue;
                }

                idsForShowingInRevit.Add(elem);
                continue;
            }

            sb.Append(IdList[i].ToString() + StringResolver.Resolve(539542952));
            countOfFound++;
        }

        // Ids that were found are still shown even when some others are missing; the missing ones
        // are listed in one dialog afterwards.
        if (CollectionHelpers.HasItems(idsForShowingInRevit))
        {
            NavigateToElement(idsForShowingInRevit);
        }
        if (countOfFound > 0)
        {
            TaskDialog.Show(StringResolver.Resolve(539542943), sb.ToString());
        }
    }

    public void ShowElementByExportId(string guidString)
    {
        //Performance: Make sure we dont repeatably create a FilteredElementCollector for every id..
        if (m_GuidToElementIdCache == null)
        {
            // The cache is built once for the lifetime of this selector, so elements added later
            // are not found.
            var elements =
                new FilteredElementCollector(Doc).WhereElementIsNotElementType();

            // ToDictionary throws if two elements share an export id.
            m_GuidToElementIdCache = elements.ToDictionary(
                (Element to) => ExportUtils.GetExportId(this.Doc, to.Id),
                (Element to) => to.Id);
        }

        // The short form is decoded first so the lookup uses the full Guid.
        Guid id = GuidShortCodec.ParseShortGuid(guidString);

        // Check if we can find the guid
        if (m_GuidToElementIdCache.TryGetValue(id, out ElementId revitId))
        {
            NavigateToElement(revitId);
            return;
        }
        else
        {
            throw new Exception(
                StringResolver.Resolve(539542932) + guidString);
        }
    }

    /// <summary>Helper methods for navigating to single or multiple Elements</summary>
    private void NavigateToElement(List<ElementId> ids)
    {
        // Showing the elements frames them in the view, and selecting them highlights the same
        // set.
        UIApp.ActiveUIDocument.ShowElements(ids);

        //Make the objects we navigated too be marked in the model tree
        UIApp.ActiveUIDocument.Selection.SetElementIds(ids);
    }

    private void NavigateToElement(ElementId ids)
    {
        UIApp.ActiveUIDocument.ShowElements(ids);

        //Make the objects we navigated too be marked in the model tree
        UIApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>() { ids });
    }
}
