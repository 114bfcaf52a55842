using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit;
using Xunit;

namespace Calbedex.Tests.Start
{
    public class PrintSettingsCommandTests
    {
        [Fact]
        public void TheCommandSavesALowerLeftZoomedPrintSettingAndMakesItCurrent()
        {
            UIApplication app = RevitModel.Open();
            string message = string.Empty;

            Result result = new ADSetPrintsettings().Execute(new ExternalCommandData(app), ref message, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            PrintSetting setting = Assert.IsType<PrintSetting>(app.ActiveUIDocument.Document.PrintManager.PrintSetup.CurrentPrintSetting);
            Assert.StartsWith("CalbedexPrintSettings", setting.Name);
            Assert.Equal(PaperPlacementType.LowerLeft, setting.PrintParameters.PaperPlacement);
            Assert.Equal(ZoomType.Zoom, setting.PrintParameters.ZoomType);
        }

        /// <summary>The host example finds the add-in through Calbedex.addin; the ribbon holds no button for the command (under Mono none at all), so its class runs as a command entry on Sample.model.</summary>
        [Fact]
        public void TheHostExampleRunsTheCommandWithoutAButtonThroughTheManifest()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            int exitCode;
            try
            {
                exitCode = (int)Assembly.Load("RevitHost").EntryPoint.Invoke(null, new object[] { new[] { nameof(ADSetPrintsettings) } });
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(0, exitCode);
            Assert.Contains("Command " + typeof(ADSetPrintsettings).FullName + Environment.NewLine + "Result: Succeeded", output.ToString());
        }

        [Fact]
        public void WithNoActiveDocumentTheCommandFailsWithTheErrorAsItsMessage()
        {
            UIApplication app = new UIApplication(new Application("Autodesk Revit 2021", "2021", "1", LanguageType.English_USA, ProductType.Revit));
            string message = string.Empty;

            Result result = new ADSetPrintsettings().Execute(new ExternalCommandData(app), ref message, new ElementSet());

            Assert.Equal(Result.Failed, result);
            Assert.Contains("Stacktrace", message);
        }
    }
}
