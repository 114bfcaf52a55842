using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The upload window's base-point and level-creation pages, called through their command groups.</summary>
    public class BasepointAndLevelCreationCommandsTests
    {
        private sealed class Provider : IDataProvider
        {
            public List<LinkedPluginData> Basepoints = new List<LinkedPluginData>();
            public List<ProjectInfo> GetItemsA() => new List<ProjectInfo>();
            public List<PluginData> Get3DViews() => new List<PluginData>();
            public List<PluginConfig> GetItemsC() => new List<PluginConfig>();
            public List<LinkedPluginData> GetItemsD() => Basepoints;
            public List<ViewOptions2> GetItemsE() => new List<ViewOptions2>();
            public List<ProjectDataRecord> GetProjectDataRecords() => new List<ProjectDataRecord>();
            public string GetName() => "Tower.rvt";
            public List<string> GetNames() => new List<string>();
            public string GetParameterValue(string uniqueId, string parameterName) => null;
            public Dictionary<string, string> GetParameterValues(string parameterName) => new Dictionary<string, string>();
            public byte[] GetBytes(string name) => null;
            public List<ProjectInfo> GetItemsByNames(List<string> names) => null;
            public string GetSingleValue(string name) => null;
            public Dictionary<Plugin_AbstractData, string> GetLookup() => null;
        }

        // The upload window without its WPF window (UploadWindowPlugin's).
        private sealed class Host : UploadPluginBase
        {
            public Host(IDataProvider provider) : base(provider) { }
            protected override IPluginContext CreatePluginContext() => null;
            protected override void OpenWindow() { }
            protected override void OnSessionEnding() { }
        }

        // The window imports the model's data when it loads (past a server's building choice); here the import is set directly.
        private static Host Window(Provider provider)
        {
            var plugin = new Host(provider);
            typeof(UploadPluginBase).GetMethod("SetImportResult", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(plugin, new object[] { ImportResult.Load(plugin.FileStore()) });
            plugin.SetUploadModel(new UploadSession());
            return plugin;
        }

        [Fact]
        public void TheBasepointPageListsTheModelsBasepointsAndAcceptsOnlyAKnownOne()
        {
            var provider = new Provider();
            provider.Basepoints.Add(new LinkedPluginData { Guid = "bp1", Name = "Survey" });
            provider.Basepoints.Add(null);
            var selection = new TreeSelection();
            var commands = new BasepointSelectorCommands(new BasepointProvider(Window(provider), selection));

            Assert.Equal("bp1", Assert.Single(commands.Initialize()).Id);
            Assert.Null(commands.GetCurrentBasepoint());
            Assert.False(commands.CanCommit(new PluginWeb_Basepoint(null)));
            Assert.False(commands.CanCommit(new PluginWeb_Basepoint(new LinkedPluginData { Guid = "gone" })));

            // With none chosen yet a known one is accepted without asking (choosing it logs through a hidden format).
            Assert.True(commands.CanCommit(new PluginWeb_Basepoint(new LinkedPluginData { Guid = "bp1" })));
            commands.Commit(new PluginWeb_Basepoint(new LinkedPluginData { Guid = "gone" }));
            Assert.Null(commands.GetCurrentBasepoint());
        }

        [Fact]
        public void ANoToTheChangeWarningKeepsTheChosenBasepoint()
        {
            Localizer.SetErrorHandler((m, e) => FileLogger.Error(m, e));
            var provider = new Provider();
            provider.Basepoints.Add(new LinkedPluginData { Guid = "bp1", Name = "Survey" });
            provider.Basepoints.Add(new LinkedPluginData { Guid = "bp2", Name = "Project" });
            // bp1 is the chosen one (set directly, as choosing it logs through a hidden format).
            var selection = new TreeSelection();
            typeof(TreeSelection).GetField("item", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(selection, provider.Basepoints[0]);
            var commands = new BasepointSelectorCommands(new BasepointProvider(Window(provider), selection));
            var dialogs = MessageBoxService.GetService();
            MessageBoxService.SetService(new Dialogs(null, MessageBoxCommands.MessageBoxResult2.No));
            try
            {
                Assert.False(commands.CanCommit(new PluginWeb_Basepoint(new LinkedPluginData { Guid = "bp2" })));
            }
            finally
            {
                MessageBoxService.SetService(dialogs);
            }
        }

        [Fact]
        public void TheLevelCreationPageChoosesLevelsForExportAndRevertClearsThem()
        {
            var plugin = Window(new Provider());
            plugin.UploadModel().BuildCustomProperties(new ValidationRules(false), null, null);
            var upper = new ElementProperty(new ViewOptions2 { Guid = "L2", Name = "Level 2", Tags = new List<string> { "m1" } });
            upper.SetElevation(3.5);
            var lower = new ElementProperty(new ViewOptions2 { Guid = "L1", Name = "Level 1", Tags = new List<string> { "m1" } });
            ((ModelPropertyDefinition)plugin.UploadModel().FindCustomProperty(p => p is ModelPropertyDefinition)).SetProperties(new List<ElementProperty> { upper, lower });
            var commands = new LevelCreationServiceCommands(new LevelCreationUploader(plugin, new List<string>()));

            commands.Commit(new List<PluginWeb_LevelCreation>
            {
                new PluginWeb_LevelCreation { Guid = "L2", SourceGuids = new List<string> { "m1" }, IsChosenForExport = true },
                new PluginWeb_LevelCreation { Guid = "L1", SourceGuids = new List<string> { "other" }, IsChosenForExport = true },
            });
            Assert.True(upper.GetIsChosenForExport());
            Assert.False(lower.GetIsChosenForExport());

            Assert.True(commands.RevertLevelCreationToLastUploadedState());
            Assert.False(upper.GetIsChosenForExport());
        }
    }
}
