using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
	public partial class BexExport {
		/// <summary>
		/// Opens the upload window for the document on the session (signing in and choosing a
		/// project first when needed). A family document is refused with a warning.
		/// </summary>
		private Result UploadWindowTransaction(Document doc) {
			UploadWindowPlugin uploadWindow = WebViewPluginBase.CreateTool<UploadWindowPlugin>(new ClientServiceHost(), ConfigurableResolver.WithFallback, new RevitProjectExporter(doc));
			if(uploadWindow == null) {
				return Result.Cancelled;
			}

			if(!uploadWindow.ValidateDocument(doc)) {
				uploadWindow.CloseTool();
				return Result.Failed;
			}

			new ElementLoader(doc, uploadWindow, new SheetExporter.ViewExportStep(doc)).Run();
			return Result.Succeeded;
		}
	}
}
