/*
 * Converts between DocumentInfo and CadModelClient.ViewFragment in both directions, returning null
 * for null input. Only FileName keeps its name; the rest pair title with ExternalID, author with
 * GeometrySelection, version with BoundingVolume, created-at with UploadedDate, active with
 * IsMainFile, note with PackagePath, owner with SheetName and source with DrawingExternalID.
 */
using App.Assets.Columns;

internal static class ViewFragmentMapper
{

	public static CadModelClient.ViewFragment ToViewFragment(this DocumentInfo a)
	{
	
        if (a == null)
          return null;
	
        var ret = new CadModelClient.ViewFragment();
	
        ret.FileName = a.FileName;

        ret.ExternalID = a.GetTitle();

        ret.GeometrySelection = a.GetAuthor();

        ret.BoundingVolume = a.GetVersion();

        ret.UploadedDate = a.GetCreatedAt();

        ret.IsMainFile = a.GetIsActive();

        ret.PackagePath = a.GetNote();

        ret.SheetName = a.GetOwner();

        ret.DrawingExternalID = a.GetSource();
	
        return ret;
	
	}


    /// <summary>
    /// Mirrors the pairing in ToViewFragment, so a field added to one method needs its counterpart
    /// here.
    /// </summary>
    public static DocumentInfo ToFragmentDetails(this CadModelClient.ViewFragment a)
    {

        if (a == null)
            return null;

        var ret = new DocumentInfo();

        ret.FileName = a.FileName;

        ret.SetTitle(a.ExternalID);

        ret.SetAuthor(a.GeometrySelection);

        ret.SetVersion(a.BoundingVolume);

        ret.SetCreatedAt(a.UploadedDate);

        ret.SetIsActive(a.IsMainFile);

        ret.SetNote(a.PackagePath);

        ret.SetOwner(a.SheetName);

        ret.SetSource(a.DrawingExternalID);

        return ret;

    }

}
