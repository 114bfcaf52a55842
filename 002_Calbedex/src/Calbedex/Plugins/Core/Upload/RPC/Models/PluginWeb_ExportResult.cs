/*
 * Copies an UploadResult's status, rendered message, file id, processing text and processing flag
 * into public fields. The constructor never sets WarningsRooms.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_ExportResult
{
	public ExportStatus Status;

	public string Message;

	public string WarningsRooms;

	public string FileID;

	public string ProcessingInfoText;

	public bool ProcessingFile;

	public PluginWeb_ExportResult(UploadResult result)
	{
		Status = result.mco;
		Message = result.mcp.Render();
		FileID = result.mcq;
		ProcessingInfoText = result.mcr;
		ProcessingFile = result.mcs;
	}
}
