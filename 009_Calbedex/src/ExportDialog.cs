/*
 * Upload context that, on construction, copies the session's upload descriptor into an
 * ElementProperties object. The upload request fields come from the descriptor itself, and the
 * drawing, level, placement and scale metadata come from its Owner. That object is kept for the
 * instance's lifetime and exposed as Document. SyncHeader later re-reads the session to refresh
 * the request's slot guid.
 */
using System.Collections.Concurrent;
using System.Windows;
using Autodesk.Revit.DB;

internal sealed class ExportDialog : PluginUploadContext
{
	private string caption;

	private readonly ElementProperties document;

	public ExportDialog(PluginFileUpload fileUpload, ExportPackage exportPackage, string appCode, string displayTitle)
		: base(fileUpload, exportPackage)
	{
		UploadDescriptor descriptor = GetSession().GetContent();
		// Owner is checked here because the setters below all read members of it.
		ArgumentGuard.RequireNotNull<UploadSettings2>(descriptor.Owner, StringTable.Get(1874091029), StringTable.Get(1874091015));
		// The app code is stored as the caption, and displayTitle becomes the request file name.
		SetCaption(appCode);
		ElementProperties properties = new ElementProperties();
		UploadRequest request = new UploadRequest();
		request.UploadSlotGuid = descriptor.UploadSlotGuid;
		request.FileName = displayTitle;
		request.FileExternalId = descriptor.FileExternalId;
		request.SetGeometrySelection(descriptor.GeometrySelection);
		request.SetBoundingVolume(descriptor.BoundingVolume);
		request.SetDbeData(descriptor.Data);
		// The request is attached here so that SyncHeader later finds UploadInfo set.
		properties.UploadInfo = request;
		properties.SetDrawingType(descriptor.Owner.GetDrawingType());
		properties.SetDrawingName(descriptor.Owner.DrawingName);
		properties.SetDrawingNumber(descriptor.Owner.GetDrawingNumber());
		properties.SetDrawingExternalId(descriptor.Owner.DrawingExternalId);
		properties.SetLevelExternalId(descriptor.Owner.LevelExternalId);
		properties.SetDiscipline(descriptor.Owner.Discipline);
		properties.SetSubDiscipline(descriptor.Owner.GetSubDiscipline());
		properties.SetMapped(descriptor.Owner.IsMapped());
		properties.SetOrigin(descriptor.Owner.Origin);
		properties.SetUVec(descriptor.Owner.UVec);
		properties.SetVVec(descriptor.Owner.VVec);
		properties.SetOriginalElevation(descriptor.Owner.GetOriginalElevation());
		properties.SetScale(descriptor.Owner.GetScale());
		document = properties;
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption(string value)
	{
		caption = value;
	}

	public ElementProperties Document => document;

	/// <summary>
	/// UploadInfo is a settable member of Document, so it is checked again before it is written to.
	/// </summary>
	public void SyncHeader()
	{
		ArgumentGuard.RequireNotNull<UploadRequest>(Document.UploadInfo, StringTable.Get(1874090953), StringTable.Get(1874091000));
		// Refreshes only the upload slot guid from the current descriptor; the other request fields keep the
		// values taken at construction.
		Document.UploadInfo.UploadSlotGuid = GetSession().GetContent().UploadSlotGuid;
	}
}
