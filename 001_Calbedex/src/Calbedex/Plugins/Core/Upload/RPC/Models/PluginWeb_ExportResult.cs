/*
 * Copies an ExportResult into a flat object, passing the status, file id and processing fields
 * through unchanged and translating only the message with Translate.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    internal class PluginWeb_ExportResult {
        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;
        public string FileID;
        public string ProcessingInfoText;
        public bool ProcessingFile;

        public PluginWeb_ExportResult(ExportResult result) {
            Status = result.Status;
            Message = result.Message.Translate();
            FileID = result.FileId;
            ProcessingInfoText = result.ProcessingInfoText;
            ProcessingFile = result.ProcessingFile;
        }
    };
}
