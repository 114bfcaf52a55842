using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The upload processor's entry (what the upload presenter runs for a context).</summary>
    [Collection("StoreProvider")]
    public class UploadProcessorTests
    {
        static UploadProcessorTests()
        {
            // The finished hook goes through the context ThreadHelper captured (Revit's own).
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ThreadHelper.CaptureSyncContext();
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        private sealed class RecordingProcessor : UploadProcessor<ModelFilter>
        {
            public readonly List<string> Steps = new List<string>();

            public RecordingProcessor() : base(null, null) { }

            public override ExportResult2 ProcessItem(ExportPackage doc, ModelFilter element, PluginWebFileModel fileModel, PluginFileEntry fileEntry) { Steps.Add("Process"); return null; }
            public override ExportResult2 ProcessItemNamed(ExportPackage doc, ModelFilter element, string ifcConfiguration, PluginWebFileModel fileModel, PluginFileEntry fileEntry) { Steps.Add("Named"); return null; }
            public override void PrepareItem(ExportPackage doc, ModelFilter element, PluginWebFileModel fileModel, PluginFileEntry fileEntry) => Steps.Add("Prepare");
            public override List<PluginSettings> GetItemColumns() => new List<PluginSettings>();
            public override void AddView3DItem(ExportPackage doc, ModelFilter element, PluginWebFileModel fileModel) => Steps.Add("Validate");
            public override void FinishItem(ExportPackage doc, ModelFilter element, PluginWebFileModel fileModel, PluginFileEntry fileEntry) => Steps.Add("Finish");
            public override void CleanupItem(ExportPackage doc, ModelFilter element, PluginWebFileModel fileModel, PluginFileEntry fileEntry) => Steps.Add("Cleanup");
            public override ExportResult2 ProcessRelatedItem(ExportPackage doc, ModelFilter element, PluginFileUpload upload, PluginFileEntry fileEntry) { Steps.Add("Related"); return null; }
            public override void CompleteRelatedItem(ExportPackage doc, ModelFilter element, PluginFileUpload upload) => Steps.Add("CompleteRelated");
        }

        [Fact]
        public void AContextWithoutLayoutFailsBeforeAnyFileIsExported()
        {
            RecordingProcessor processor = new RecordingProcessor();
            List<ExportResult2> statuses = new List<ExportResult2>();
            processor.AddStatusChanged((_, e) => statuses.Add(e.GetTarget()));
            // A project that is not on the offline track, with one model file and no layout.
            ModelFilter context = new ModelFilter
            {
                Header = new BuildConfiguration(DeploymentEnvironment.Hotfix),
                Result = new ItemList2 { Items = new List<PluginWebFileModel> { new PluginWebFileModel(new PluginWeb_File { NativeFileGuid = "m1" }) } },
                Grouping = new DrawingGrouping(),
                Entries = new List<PluginFileEntry> { new PluginFileEntry { Guid = "m1" } }
            };

            ExportResult2 result = processor.Process(context);

            Assert.Equal(ExportStatus.FAILED, result.Status);
            Assert.Same(MessageCatalog.MessageTemplate006, result.Data);
            Assert.Empty(processor.Steps);
            // The batch was reset: listeners got the empty progress that clears the display.
            Assert.Null(Assert.Single(statuses).Options.Index);
        }

        [Fact]
        public void AServerRejectionWithoutFileItemsStopsTheUpload()
        {
            var fixture = new UploadWindowFixture();
            var rejection = new ItemGroup();
            rejection.SetName("Building base is locked");
            rejection.SetItems(new List<ViewFilterSettings>());
            fixture.Store.Toolbar.Data.Priorities = rejection;
            ModelFilter context = new ModelFilter { Result = new ItemList2 { Items = new List<PluginWebFileModel>() }, Grouping = new DrawingGrouping() };
            context.SetFirstValue(new Identifier2(5));
            try
            {
                var result = (ExportResult2)typeof(UploadProcessor<ModelFilter>).GetMethod("CheckServerRules", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new RecordingProcessor(), new object[] { context });
                Assert.Equal(ExportStatus.FAILED, result?.Status);
            }
            finally
            {
                StoreProvider.SetStoreFactory(null);
            }
        }
    }
}
