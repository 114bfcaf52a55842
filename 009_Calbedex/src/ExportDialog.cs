using System.Collections.Concurrent;
using System.Windows;
using Autodesk.Revit.DB;

/// <summary>
/// Builds upload metadata from the session descriptor when it is constructed, and copies the
/// owner's fields into the element properties.
/// </summary>
internal sealed class ExportDialog : PluginUploadContext
{
	private string caption;

	private readonly ElementProperties document;

	public ExportDialog(PluginFileUpload fileUpload, ExportPackage exportPackage, string appCode, string displayTitle)
		: base(fileUpload, exportPackage)
	{
		UploadDescriptor descriptor = GetSession().GetContent();
		// Every owner field used below needs the descriptor's Owner, so the check comes before any
		// of them is read.
		ArgumentGuard.RequireNotNull<UploadSettings2>(descriptor.Owner, StringTable.Get(1874091029), StringTable.Get(1874091015));
		// The app code is stored as the caption, and displayTitle becomes the request file name.
		SetCaption(appCode);
		ElementProperties properties = new ElementProperties();
		UploadRequest request = new UploadRequest();
		request.UploadSlotGuid = descriptor.Tag;
		request.FileName = displayTitle;
		request.FileExternalId = descriptor.FileName;
		request.SetGeometrySelection(descriptor.ContentType);
		request.SetBoundingVolume(descriptor.Label);
		request.SetDbeData(descriptor.Data);
		properties.UploadInfo = request;
		properties.SetDrawingType(descriptor.Owner.GetOwner());
		properties.SetDrawingName(descriptor.Owner.Category);
		properties.SetDrawingNumber(descriptor.Owner.GetTitle());
		properties.SetDrawingExternalId(descriptor.Owner.Subtitle);
		properties.SetLevelExternalId(descriptor.Owner.Description);
		properties.SetDiscipline(descriptor.Owner.Notes);
		properties.SetSubDiscipline(descriptor.Owner.GetPath());
		properties.SetMapped(descriptor.Owner.GetEnabled());
		properties.SetOrigin(descriptor.Owner.StartDate);
		properties.SetUVec(descriptor.Owner.EndDate);
		properties.SetVVec(descriptor.Owner.ModifiedDate);
		properties.SetOriginalElevation(descriptor.Owner.GetScale());
		properties.SetScale(descriptor.Owner.GetOffset());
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

	public void SyncHeader()
	{
		ArgumentGuard.RequireNotNull<UploadRequest>(Document.UploadInfo, StringTable.Get(1874090953), StringTable.Get(1874091000));
		// Refreshes only the upload slot guid from the current descriptor; the other request fields keep the
		// values taken at construction.
		Document.UploadInfo.UploadSlotGuid = GetSession().GetContent().Tag;
	}
}
