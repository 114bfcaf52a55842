using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder002
{
    // 002's upload session gathers the box data of each source file and merges every later one
    // into the first (CadUploadDataProcessor.SyncUploadData).
    public class UploadDataMergeTests
    {
        private static CAD_BoxUploadData Data(params long?[] masterIds) => new CAD_BoxUploadData
        {
            Columns = new List<BoxCADColumn>(),
            Properties = new List<CAD_BoxProperty>(),
            ExistingFiles = masterIds.Select(id => new CAD_BoxFile { MasterID = id, Name = "f" + id }).ToList(),
        };

        [Fact]
        public void FilesOfLaterSourcesJoinTheFirstOnceEach()
        {
            var first = Data(1, 2);
            var kept = first.ExistingFiles[1];
            CadUploadDataProcessor.SyncUploadData(first, Data(2, 3));
            Assert.Equal(new long?[] { 1, 2, 3 }, first.ExistingFiles.Select(f => f.MasterID));
            Assert.Same(kept, first.ExistingFiles[1]);

            CadUploadDataProcessor.SyncUploadData(first, null);
            Assert.Equal(3, first.ExistingFiles.Count);
        }

        [Fact]
        public void ClearingLeavesNoValueOnAnyProperty()
        {
            var data = Data();
            data.Properties.Add(new CAD_BoxProperty
            {
                TextValue = "x",
                DateTimeValue = DateTime.Today,
                DropdownValue = new CAD_Dropdown { Value = "v", SelectedKey = "k", SelectedEntry = new CAD_DropdownEntry() },
            });
            CadUploadDataProcessor.ClearDropdownValues(data);
            var p = data.Properties[0];
            Assert.Equal("", p.TextValue);
            Assert.Null(p.DateTimeValue);
            Assert.Equal("", p.DropdownValue.Value);
            Assert.Equal("", p.DropdownValue.SelectedKey);
            Assert.Null(p.DropdownValue.SelectedEntry);
        }
    }
}
