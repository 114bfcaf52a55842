/*
 * Copies an export job's status, file id, processing state and error info into a plain object for
 * the plugin web side.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_ExportResult
    {
        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;
        public string FileID                ;
        public string ProcessingInfoText;
        public bool ProcessingFile;

        public PluginWeb_ExportResult(ExportJobResult result)
        {
            this.Status = result.Status;
            // The message is not stored raw; it is the error info rendered through ToPluginString.
            this.Message = result.ErrorInfo.ToPluginString();
            this.FileID = result.FileID;
            this.ProcessingInfoText = result.ProcessingInfoText;
            this.ProcessingFile = result.ProcessingFile;
        }
    }   
}
