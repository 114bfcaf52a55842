/// <summary>
/// Builds a SearchCriteria model for a project export from the record returned by ety().itx() and
/// its Owner. The constructor requires Owner to be non-null, copies the record's category, name,
/// label, path and data into a LocalUploadInfo, and copies the owner's site, reference, dates,
/// areas, discipline and filter state into the criteria. RefreshSourcePath later replaces only the
/// project's tjb with the current Category.
/// </summary>
internal sealed class ProjectExporter3 : ItemDetails
{
    public ProjectExporter3(SheetRecord sheet, ExportPackage package, string fileName) : base(sheet, package)
    {
        DocumentRecord contextProvider = ety().itx();
        ArgumentGuard.RequireNotNull(contextProvider.Owner, StringResolver.Resolve(539616572), StringResolver.Resolve(539616558));
        SearchCriteria criteria = new SearchCriteria
        {
            Project = new LocalUploadInfo()
            {
                tjb = contextProvider.Category,
                FileName = fileName,
                tjc = contextProvider.Name
            }
        };
        criteria.Project.jpt(contextProvider.Label);
        criteria.Project.jpv(contextProvider.Path);
        criteria.Project.jpx(contextProvider.Data);

        criteria.SetSite(contextProvider.Owner.dgb());
        criteria.SetReference(contextProvider.Owner.Name);
        criteria.SetTitle(contextProvider.Owner.dfq());
        criteria.SetCode(contextProvider.Owner.ter);
        criteria.SetNotes(contextProvider.Owner.tes);
        criteria.Discipline = contextProvider.Owner.Discipline;
        criteria.SubDiscipline = contextProvider.Owner.SubDiscipline;
        criteria.SetIsFiltered(contextProvider.Owner.dfu());
        criteria.SetFromDate(contextProvider.Owner.tet);
        criteria.SetToDate(contextProvider.Owner.teu);
        criteria.SetModifiedDate(contextProvider.Owner.tev);
        criteria.SetMinArea(contextProvider.Owner.dfw());
        criteria.SetMaxArea(contextProvider.Owner.dgd());
        model = criteria;
    }

    public SearchCriteria Model => model;

    /// <summary>
    /// Runs ety().itx() again, so it picks up a Category changed after construction, while the
    /// other copied fields stay as they were when the constructor ran.
    /// </summary>
    public void RefreshSourcePath()
    {
        ArgumentGuard.RequireNotNull(Model.Project, StringResolver.Resolve(539616624), StringResolver.Resolve(539616607));
        Model.Project.tjb = ety().itx().Category;
    }

    private readonly SearchCriteria model;
}
