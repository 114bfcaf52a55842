using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // 001's check of the column list that the platform's back end needs: every column has a
    // width, a property definition, a value type and a name.
    public class BoxCadUploadValidatorTests
    {
        private static BoxCADColumn Column() =>
            new BoxCADColumn { ColumnWidth = 120, PropertyDefinitionMasterID = Guid.NewGuid(), ValueType = PropertyTypeEnum.Text, Name = "Floor" };

        [Fact]
        public void CompleteColumnsPass()
        {
            var data = new CAD_BoxUploadData { Columns = new List<BoxCADColumn> { Column(), Column() } };
            Assert.True(new BoxCadUploadValidator().Validate(data).IsValid);
        }

        [Theory]
        [InlineData("width")]
        [InlineData("id")]
        [InlineData("type")]
        [InlineData("name")]
        public void AColumnMissingAPartFailsTheList(string missing)
        {
            BoxCADColumn bad = Column();
            if (missing == "width") bad.ColumnWidth = 0;
            if (missing == "id") bad.PropertyDefinitionMasterID = Guid.Empty;
            if (missing == "type") bad.ValueType = 0;
            if (missing == "name") bad.Name = "";
            var data = new CAD_BoxUploadData { Columns = new List<BoxCADColumn> { Column(), bad } };
            var result = new BoxCadUploadValidator().Validate(data);
            Assert.Single(result.Errors);
            Assert.StartsWith("Columns[1]", result.Errors[0].PropertyName);
        }
    }
}
