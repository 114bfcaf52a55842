using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace Calbedex.Tests.Start
{
    /// <summary>The host side of a test: a running host with a small model open as the active document.</summary>
    internal static class RevitModel
    {
        internal static UIApplication Open(bool family = false, params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "CalbedexStart" + (family ? "Family" : "Project") + System.Guid.NewGuid().ToString("N") + ".model");
            File.WriteAllText(path, "Title: Sample\nFamily: " + (family ? "true" : "false") + "\n" + string.Join("\n", lines) + "\n");
            UIApplication app = new UIApplication(new Application("Autodesk Revit 2021", "2021", "20210224_1515(x64)", LanguageType.English_USA, ProductType.Revit));
            app.OpenAndActivateDocument(path);
            return app;
        }
    }
}
