using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Tests.WebBridge;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Calbedex.Tests.Folder005
{
    /// <summary>
    /// The old local-file-mapping page's calls, routed to its command group and on to the mapping
    /// service behind it.
    /// </summary>
    public class LocalFileMappingCommandsTests
    {
        private sealed class Mapping : PluginWeb_LocalFileMappingService
        {
            public List<PluginWeb_LocalFileMappingData> Rows = new List<PluginWeb_LocalFileMappingData>();
            public List<PluginWeb_LocalFileMappingData> Committed;
            public List<PluginWeb_LocalFileMappingData> GenerateFileManagerModel() => Rows;
            public bool CheckCanCommit(List<PluginWeb_LocalFileMappingData> commitFiles) => commitFiles.TrueForAll(f => f.SheetNumber != "");
            public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles) => Committed = commitFiles;
        }

        [Fact]
        public void MappingPage_RowsAreServedCheckedAndCommitted()
        {
            var mapping = new Mapping();
            mapping.Rows.Add(new PluginWeb_LocalFileMappingData { LocalFileName = "A-101.dwg" });
            var route = SharedCommandsRoutingTests.Route(new LocalFileMappingServiceCommands(mapping));
            // The page sends every field of a row, in camel case.
            var rows = JObject.Parse("{\"commitFiles\": [{\"localFileName\": \"A-101.dwg\", \"nativeFileGuid\": \"g-1\", \"sheetNumber\": \"\", \"calbedexFiles\": null, \"isModel\": false}]}");

            Assert.Same(mapping.Rows, route.Invoke("Initialize", new JObject()));
            Assert.Equal(false, route.Invoke("CanCommit", rows));
            route.Invoke("Commit", rows);

            Assert.Equal("A-101.dwg", Assert.Single(mapping.Committed).LocalFileName);
        }
    }
}
