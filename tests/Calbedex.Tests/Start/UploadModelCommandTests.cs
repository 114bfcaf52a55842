using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit;
using Xunit;

namespace Calbedex.Tests.Start
{
    /// <summary>The Upload model button (BexExport) as far as it runs under Mono: up to the upload window.</summary>
    [Collection("PrintSettingsHelper")]
    public class UploadModelCommandTests
    {
        [Fact]
        public void UploadModel_PreparesPrintingStopsAtTheWindowAndPutsTheUsersPrintSettingBack()
        {
            UIApplication app = RevitModel.Open();
            Document doc = app.ActiveUIDocument.Document;
            doc.PrintManager.PrintSetup.SaveAs("Mine");
            PrintSetting mine = new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>().Single();
            doc.PrintManager.PrintSetup.CurrentPrintSetting = mine;
            string message = string.Empty;

            Result result = new BexExport().Execute(new ExternalCommandData(app), ref message, new ElementSet());

            // Under Mono the upload window's WPF type cannot be loaded: the error becomes the message.
            Assert.Equal(Result.Failed, result);
            Assert.Contains(nameof(UploadWindowPlugin), message);
            Assert.Contains("Stacktrace", message);
            // The print setting made for the export is gone and the user's is current again.
            Assert.Same(mine, new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Single());
            Assert.Same(mine, doc.PrintManager.PrintSetup.CurrentPrintSetting);
        }
    }
}
