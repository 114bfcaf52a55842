using Autodesk.Revit.DB;
using Calbedex.Tests.Start;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    [Collection("PrintSettingsHelper")] // its previous setting is one static field
    public class PrintSettingsHelperTests
    {
        [Fact]
        public void ConfigurePrintSettings_MakesASavedVectorFitToPageSettingCurrent_AndRestoreRemovesIt()
        {
            Document document = RevitModel.Open().ActiveUIDocument.Document;
            PrintSetup setup = document.PrintManager.PrintSetup;
            IPrintSetting before = setup.CurrentPrintSetting;

            Assert.True(PrintSettingsHelper.ConfigurePrintSettings(document));

            PrintSetting setting = Assert.IsType<PrintSetting>(setup.CurrentPrintSetting);
            PrintParameters p = setting.PrintParameters;
            Assert.Equal(new object[] { PaperPlacementType.LowerLeft, ZoomType.FitToPage, MarginType.NoMargin, HiddenLineViewsType.VectorProcessing, ColorDepthType.Color, RasterQualityType.Presentation },
                new object[] { p.PaperPlacement, p.ZoomType, p.MarginType, p.HiddenLineViews, p.ColorDepth, p.RasterQuality });

            PrintSettingsHelper.EnableHiddenLines(document);
            Assert.Equal(HiddenLineViewsType.RasterProcessing, p.HiddenLineViews);

            // The hidden-line call leaves the recorded setting alone, so restoring deletes the saved
            // setting and makes the one current before ConfigurePrintSettings current again.
            PrintSettingsHelper.RestorePrintSetting(document);
            Assert.Null(PrintSettingsHelper.FindPrintSetting(document, setting.Name));
            Assert.Same(before, setup.CurrentPrintSetting);
        }

        [Fact]
        public void RestorePrintSetting_AfterASecondConfigure_MakesTheFirstSettingCurrentAgain()
        {
            Document document = RevitModel.Open().ActiveUIDocument.Document;
            PrintSetup setup = document.PrintManager.PrintSetup;
            IPrintSetting before = setup.CurrentPrintSetting;

            Assert.True(PrintSettingsHelper.ConfigurePrintSettings(document));
            string name = ((PrintSetting)setup.CurrentPrintSetting).Name;
            Assert.True(PrintSettingsHelper.ConfigurePrintSettings(document));

            PrintSettingsHelper.RestorePrintSetting(document);
            Assert.Null(PrintSettingsHelper.FindPrintSetting(document, name));
            Assert.Same(before, setup.CurrentPrintSetting);
        }
    }
}
