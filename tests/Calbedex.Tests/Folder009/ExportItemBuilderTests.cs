using System.Collections.Generic;
using System.IO;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>How the upload exporter groups the exported packages: by the model entry they belong to.</summary>
    public class ExportItemBuilderTests
    {
        private static ExportPackage Package(string documentName, string caption, UploadSettings2 project)
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ExportPackage package = new ExportPackage(directory) { DocumentName = documentName, Caption = caption, Project = project, PackageFileName = "p.zip" };
            package.PackagePath = Path.Combine(directory, "p.zip");
            File.WriteAllBytes(package.PackagePath, new byte[] { 1 });
            return package;
        }

        private static UploadContext Context(params string[] drawingGuids)
        {
            UploadContext context = new UploadContext
            {
                Entries = new List<PluginFileEntry> { new PluginFileEntry { Guid = "m1" } },
                Result = new ItemList2 { Items = new List<PluginWebFileModel> { new PluginWebFileModel(new PluginWeb_File { NativeFileGuid = "m1" }) } },
                Grouping = new DrawingGrouping()
            };
            foreach (string guid in drawingGuids)
            {
                context.Grouping.Items.Add(new PluginFileUpload(new PluginWeb_File { NativeFileGuid = guid, SourceModelGuid = "m1" }));
            }
            return context;
        }

        [Fact]
        public void TheModelsPackageOwnsItsGroupAndItsDrawingsAreTheItems()
        {
            List<ItemGroup2> groups = ExportItemBuilder.Build(Context("d1"), new List<ExportPackage> { Package("m1", null, null), Package("d1", "m1", new UploadSettings2()) });

            ItemGroup2 group = Assert.Single(groups);
            Assert.Equal("m1", group.GetGroupName());
            Assert.Equal("m1", group.GetOwner().SourcePath);
            ExportDialog drawing = Assert.Single(group.GetItems());
            Assert.Equal("d1", drawing.SourcePath);
            Assert.Equal("m1", drawing.GetCaption());
        }

        [Fact]
        public void APackageOfNoDrawingStopsTheBuild()
        {
            Assert.Throws<KeyNotFoundException>(() => ExportItemBuilder.Build(Context(), new List<ExportPackage> { Package("d9", "m1", new UploadSettings2()) }));
        }
    }
}
