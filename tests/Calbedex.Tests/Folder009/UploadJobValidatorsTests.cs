using System;
using System.Collections.Generic;
using System.IO;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The checks the upload jobs run before they send anything: UploadProcessor checks each package
    /// folder (PackageFileValidator before export, ConfigFileValidator after it), UploadExporter each
    /// descriptor (ItemValidator2), and the file checks test names against the project's extensions.
    /// </summary>
    public class UploadJobValidatorsTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "uv-" + Guid.NewGuid().ToString("N"));

        public UploadJobValidatorsTests() => Localizer.SetErrorHandler((m, e) => FileLogger.Error(m, e));

        public void Dispose() { if (Directory.Exists(_root)) Directory.Delete(_root, true); }

        // A package folder holding the named files (an empty content writes an empty file), listing
        // the items given (a leading '*' marks an item written by its file name alone).
        private ExportPackage Package(string files, string items)
        {
            var package = new ExportPackage(Path.Combine(_root, "p")) { DocumentName = "Doc" };
            foreach (string file in files.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = file.Split('=');
                File.WriteAllText(Path.Combine(package.WorkDirectory, parts[0]), parts.Length > 1 ? parts[1] : "x");
            }
            foreach (string item in items.Split(','))
                package.Items.Add(new NamedXmlElement(item.TrimStart('*')) { UseFileNameOnly = item.StartsWith("*") });
            // As the sheet exporter does: only such a package names its package file before export.
            if (items.Contains("*"))
                package.PackageFileName = "pack.zip";
            return package;
        }

        [Theory]
        [InlineData("a.xml,b.xml", "a.xml,b.xml", true)]
        [InlineData("a.xml", "a.xml,b.xml", false)]           // an item's file is missing
        [InlineData("a.xml,b.xml=", "a.xml,b.xml", false)]    // an item's file is empty
        [InlineData("a.xml", "a.xml,a.xml", false)]           // two items name the same file
        [InlineData("a.xml", "a.xml,", false)]                // an item with no file name
        [InlineData("a.xml", "*a.xml", false)]                // a file-name-only item needs the package file
        [InlineData("a.xml,pack.zip", "*a.xml", true)]
        public void APackageFolderMustHoldEveryItemOnce(string files, string items, bool valid)
        {
            Assert.Equal(valid, new PackageFileValidator().Validate(Package(files, items)).IsValid);
        }

        [Theory]
        [InlineData(null, true)]                                                           // no config file written
        [InlineData("<c runtime=\"4.8\"><s runtime=\"\"/></c>", true)]
        [InlineData("<c runtime=\" \"><s runtime=\"4.8\"/></c>", false)]                   // the root's runtime is blank
        [InlineData("<c runtime=\"4.8\"><s/></c>", false)]                                 // no child names a runtime
        [InlineData("{ \"runtime\": \"4.8\" }", false)]                                    // not readable
        public void AnExportedConfigFileMustNameItsRuntime(string config, bool valid)
        {
            ExportPackage package = Package("a.xml", "a.xml");
            if (config != null)
                File.WriteAllText(Path.Combine(package.WorkDirectory, "app.json"), config);

            var result = new ConfigFileValidator().Validate(package);

            Assert.Equal(valid, result.IsValid);
            Assert.True(valid || result.Errors.Count == 1);
        }

        [Theory]
        [InlineData(9, null, true, true)]
        [InlineData(8, null, true, false)]          // a payload must exceed 8 bytes
        [InlineData(-1, null, true, false)]         // no payload fails, it doesn't throw
        [InlineData(0, null, false, true)]          // only enabled items carry a payload
        [InlineData(0, "<box size=\"1\"/>", false, true)]
        [InlineData(0, "box size=1", false, false)] // a label is the package's XML reference data
        public void AnUploadDescriptorNeedsItsPayloadAndReadableReferenceData(int bytes, string label, bool enabled, bool valid)
        {
            var descriptor = new UploadDescriptor { Data = bytes < 0 ? null : new byte[bytes], BoundingVolume = label };
            descriptor.SetEnabled(enabled);

            Assert.Equal(valid, new ItemValidator2().Validate(descriptor).IsValid);
        }

        [Theory]
        [InlineData("house.rvt", true)]
        [InlineData("house.RVT", false)]     // the extension test is case-sensitive
        [InlineData("ho\u0001use.rvt", false)]
        public void AFileNameNeedsAnAcceptedExtensionAndNoControlCharacter(string name, bool valid)
        {
            Assert.Equal(valid, new StringValidator(new List<string> { ".ifc", ".rvt" }).Validate(name).IsValid);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]    // without the flag the model's extension isn't checked
        public void AModelFileIsCheckedAgainstTheModelExtensionsOnlyWhenAsked(bool checkName, bool valid)
        {
            var options = new ExportOptions6();
            options.SetTags(new List<string> { ".rvt" });
            var model = new PluginWebFileModel(new PluginWeb_File { FileName = "house.dwg", NativeFileGuid = "g" });

            Assert.Equal(valid, new EntityValidator(options, checkName).Validate(model).IsValid);
        }
    }
}
