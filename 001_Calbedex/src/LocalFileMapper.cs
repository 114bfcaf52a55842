/*
 * Pairs local CAD files and drawing files with candidate entries whose prefix equals their GUID,
 * and leaves ambiguous pairings to a dropdown selection. BuildMappings wraps each local item with
 * its candidates. It keeps every item with exactly one matching candidate in two result lists and
 * turns every other item into a row with a dropdown. SplitMappings must run after BuildMappings on
 * the same instance: it reads the chosen entry from each row, finds the wrapper by GUID in the
 * dictionaries BuildMappings filled, and appends the chosen file to the same lists.
 * GetComponentLinks and GetFileLinks return those lists as they stand.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

internal sealed class LocalFileMapper : IMappingBuilder
{
    private List<FileUploadModel> _roomAreaPlanViewDatas;
    private List<ProjectFileItem> _sheetWithViews;
    private Dictionary<string, PluginDataWrapper> _calbedexGuidToRevitView;
    private Dictionary<string, PluginDataWrapper> _calbedexGuidToRevitSheet;

    /// <summary>
    /// The entry has a null Id and a Key taken from the hash code of the none key string;
    /// SplitMappings builds this entry again to compare keys, which matches because string hashing
    /// is stable within one process.
    /// </summary>
    public static CAD_DropdownEntry CreateNoneEntry()
    {
        int number = 0;
        CAD_DropdownEntry standardDropdownEntry = new CAD_DropdownEntry
        {
            DisplayValue = ErrorCatalog.Strings.GetExportRoomsDropdownNone()
        };
        number = ErrorCatalog.Strings.GetExportRoomsDropdownNoneKey().GetHashCode();
        standardDropdownEntry.Key = number.ToString();
        standardDropdownEntry.Id = null;
        return standardDropdownEntry;
    }

    /// <summary>
    /// Steps run in order: wrap, collect single matches, index the rest, then emit one row per
    /// indexed item, views before sheets. A second call replaces all four fields.
    /// </summary>
    public List<PluginWeb_LocalFileMappingData> BuildMappings(List<CadFile> cadFiles, List<DrawingFile> drawingFiles, List<FileUploadModel> uploadModels, List<ProjectFileItem> projectFileItems)
    {
        // cadFiles are paired only with uploadModels and drawingFiles only with projectFileItems;
        // the two sets never mix.
        var revitViews = createRVWithAvailableDFDropdown(cadFiles.Cast<Plugin_AbstractData>().ToList(), uploadModels.Cast<ReportEntryBase>().ToList());
        var revitSheets = createRVWithAvailableDFDropdown(drawingFiles.Cast<Plugin_AbstractData>().ToList(), projectFileItems.Cast<ReportEntryBase>().ToList());

        // Example: a view with exactly one IsMatch item contributes that item's target here; with
        // zero or two matches it goes to the dictionary instead.
        _roomAreaPlanViewDatas = getRevitViewDatasWith1MatchingCalbedexFile(revitViews).Cast<FileUploadModel>().ToList();
        _sheetWithViews = getRevitViewDatasWith1MatchingCalbedexFile(revitSheets).Cast<ProjectFileItem>().ToList();

        _calbedexGuidToRevitView = createGuidDictionary(revitViews);
        _calbedexGuidToRevitSheet = createGuidDictionary(revitSheets);

        var returnList = new List<PluginWeb_LocalFileMappingData>();

        returnList.AddRange(_calbedexGuidToRevitView.Select(by => createMappingData(by.Value)).ToList());
        returnList.AddRange(_calbedexGuidToRevitSheet.Select(by => createMappingData(by.Value)).ToList());
        return returnList;
    }

    private static List<PluginDataWrapper> createRVWithAvailableDFDropdown(List<Plugin_AbstractData> revitViews, List<ReportEntryBase> calbedexDrawings) 
    {
        var returnList = new List<PluginDataWrapper>();

        foreach (var revitView in revitViews)
        {
            // Prefix and Guid must be exactly equal; items with no candidate are dropped here and
            // show up in neither the lists nor the dictionaries.
            var availableCalbedexDrawings = calbedexDrawings.Where(pwu => pwu.GetPrefix() == revitView.Guid).ToList();

            if (availableCalbedexDrawings.Count == 0)
                continue;

            var availableCalbedexFileDropdownContent = new PluginDataWrapper(revitView, availableCalbedexDrawings);
            returnList.Add(availableCalbedexFileDropdownContent);
        }

        return returnList;
    }

    private static List<ReportEntryBase> getRevitViewDatasWith1MatchingCalbedexFile(List<PluginDataWrapper> revitViews)
    {
        // Just get all revit views where 1 Calbedex file matches and return that
        var mappingDatasWithOnlyValidDFCandidatesForView = revitViews.Where(by => by.Items.Count(item => item.IsMatch()) == 1).ToList();
        // First cannot fail, because the filter above keeps only wrappers with exactly one match.
        var revitViewsWith1MatchingCalbedexFile = mappingDatasWithOnlyValidDFCandidatesForView.Select(f => f.Items.First(item => item.IsMatch()).GetTarget()).ToList();

        return revitViewsWith1MatchingCalbedexFile;
    }

    private static Dictionary<string, PluginDataWrapper> createGuidDictionary(List<PluginDataWrapper> revitViews)
    {
        // This is the complement of the filter in getRevitViewDatasWith1MatchingCalbedexFile, so
        // each wrapper ends up in exactly one of the two places.
        var candidates = revitViews.Where(by => !(by.Items.Count(item => item.IsMatch()) == 1)).ToList();
        if (!CollectionHelpers.HasItems(candidates))
            return new Dictionary<string, PluginDataWrapper>();

        // The flag marks wrappers with no matching item; only those get the none entry in their
        // dropdown, so a wrapper with two or more matches must be resolved to one of them.
        candidates.ForEach(by => by.IsFlagged = by.Items.Count(item => item.IsMatch()) == 0);

        var returnDictionary = new Dictionary<string, PluginDataWrapper>();
        // Dictionary.Add throws ArgumentException if two wrappers report the same GUID.
        candidates.ForEach(by => returnDictionary.Add(by.GetGuid(), by));
        return returnDictionary;
    }

    private static PluginWeb_LocalFileMappingData createMappingData(PluginDataWrapper revitView)
    {
        // DrawingFile data becomes a sheet row, with Category as SheetNumber and IsModel false;
        // anything else becomes a model row. SplitMappings uses IsModel to pick which dictionary
        // to search.
        var drawing = revitView.GetData() as DrawingFile;
        if (drawing != null)
        {
            return new PluginWeb_LocalFileMappingData
            {
                LocalFileName = drawing.Name,
                NativeFileGuid = drawing.Guid,
                SheetNumber = drawing.Category,
                IsModel = false,
                CalbedexFiles = createCalbedexFilesDropdown(revitView.Items, revitView.IsFlagged)
            };
        }

        return new PluginWeb_LocalFileMappingData
        {
            LocalFileName = revitView.GetData().Name,
            NativeFileGuid = revitView.GetData().Guid,
            IsModel = true,
            CalbedexFiles = createCalbedexFilesDropdown(revitView.Items, revitView.IsFlagged)
        };
    }

    public (List<FileUploadModel>, List<ProjectFileItem>) SplitMappings(List<PluginWeb_LocalFileMappingData> mappings)
    {
        foreach (var mapping in mappings)
        {
            // Rows still set to the none entry are skipped and add nothing.
            if (mapping.CalbedexFiles.SelectedEntry.Key == CreateNoneEntry().Key)
                continue;

            if (mapping.IsModel)
            {
                // The indexer throws KeyNotFoundException when NativeFileGuid is not a key from
                // this instance's BuildMappings; if no item's source name equals the selected Id,
                // null is cast and added.
                _roomAreaPlanViewDatas.Add((FileUploadModel)getSelectedCalbedexFile(_calbedexGuidToRevitView[mapping.NativeFileGuid], mapping.CalbedexFiles.SelectedEntry.Id));
                continue;
            }

            _sheetWithViews.Add((ProjectFileItem)getSelectedCalbedexFile(_calbedexGuidToRevitSheet[mapping.NativeFileGuid], mapping.CalbedexFiles.SelectedEntry.Id));
        }

        // These are the field lists themselves, so a second call appends the selections again, and
        // earlier callers see the additions.
        return (_roomAreaPlanViewDatas, _sheetWithViews);
    }

    public List<FileUploadModel> GetComponentLinks()
    {
        return _roomAreaPlanViewDatas;
    }

    public List<ProjectFileItem> GetFileLinks()
    {
        return _sheetWithViews;
    }

    private static ReportEntryBase getSelectedCalbedexFile(PluginDataWrapper revitView, string sourceName)
    {
        // The lookup compares source names, the same value passed as the last argument when the
        // dropdown entry was built.
        return revitView.Items.FirstOrDefault(item => item.GetSourceName() == sourceName)?.GetTarget();
    }

    private static CAD_Dropdown createCalbedexFilesDropdown(IReadOnlyList<UploadTargetMatch> matches, bool addNoneEntry)
    {
        var entries = new List<CAD_DropdownEntry>();
        foreach (var match in matches)
        {
            var calbedexFile = match.GetTarget();
            // The entry text joins the candidate's prefix and title with a resolved format string
            // filled with its suffix and creation time.
            entries.Add(CustomColumnFactory.CreateDropdownEntry(calbedexFile.GetPrefix(), calbedexFile.Title, string.Format(StringResolver.Resolve(539558971), calbedexFile.GetSuffix(), calbedexFile.GetCreatedAt()), match.GetSourceName()));
        }

        var dropdown = new CAD_Dropdown();
        // The none entry goes after all candidates.
        if (addNoneEntry)
            entries.Add(CreateNoneEntry());

        AssetTypeExtensions.SetEntries(dropdown, entries);
        return dropdown;
    }
}
