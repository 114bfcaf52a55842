using System.Collections.Generic;
using System.IO;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The remote plugin config, the add-in's binding file and the metadata columns shown on the upload page.</summary>
    public class ConfigAndPropertyTests
    {
        [Fact]
        public void TheRemoteConfigsGeneralValuesAnswerTheSwitches()
        {
            IPluginConfig config = ConfigJsonParser.Parse("{ \"values\": { \"EnableLiveLogging\": \" true \", \"EnableSDS\": \"false\", }, // hand-edited\n }");

            Assert.True(config.GetBool(PluginConfigKey.EnableLiveLogging));
            Assert.False(config.GetBool(PluginConfigKey.EnableSDS));
            Assert.False(config.GetBool(PluginConfigKey.EnableIFCExport));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("  ")]
        public void ABlankConfigGivesNoConfig(string json)
        {
            Assert.Null(ConfigJsonParser.Parse(json));
        }

        [Fact]
        public void AnAssemblyWithoutARedirectIsNotBound()
        {
            const string head = "<root><configuration><runtime><assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\"><dependentAssembly>";
            const string tail = "</dependentAssembly></assemblyBinding></runtime></configuration></root>";

            Assert.Empty(AssemblyConfigReader.ParseBindings(head + "<assemblyIdentity name=\"A\" publicKeyToken=\"30ad4fe6b2a6aeed\" />" + tail));
            Assert.Equal(string.Empty, FileTextReader.ReadFileText(Path.Combine(Path.GetTempPath(), "no-such-binding-file.config")));
        }

        [Fact]
        public void APlatformColumnBecomesAnEditablePagePropertyWithItsChoices()
        {
            var column = new ColumnDefinition { Id = 42, Name = "Status", MetadataType = FieldKind.List, ColumnWidth = 3,
                ListOptions = new List<NamedValue> { new NamedValue { Key = "a", Value = "Open" } } };

            PropertyDefinition definition = column.ToDescriptor(true, false);
            PluginWeb_Property property = PluginWeb_Property.From(definition, null);

            Assert.Equal("Status", property.PropertyName);
            Assert.True(property.IsEditable);
            Assert.Equal(42L, (long)property.PropertyDefinitionMasterID);
            Assert.Equal(PropertyDataType.List, property.PropertyType);
            Assert.Equal("Open", Assert.Single(property.DropdownValue.Entries).DisplayValue);
            Assert.Equal(new List<ModelType> { ModelType.Drawing, ModelType.View }, property.RequiredForAssetTypes);
            Assert.Equal(3, definition.GetColumnWidth());
        }

        [Theory]
        [InlineData(FieldKind.Text, PropertyDataType.Text)]
        [InlineData(FieldKind.Date, PropertyDataType.Date)]
        [InlineData(FieldKind.Folder, PropertyDataType.Unknown)]
        public void AColumnsKindBecomesThePropertysValueKind(FieldKind kind, PropertyDataType expected)
        {
            Assert.Equal(expected, new ColumnDefinition { MetadataType = kind }.ToDescriptor(false, false).ReadValueKind());
        }

        [Fact]
        public void AStoredValueAnswersForItsOwnProperty()
        {
            var stored = PluginWeb_Property.ToBoxCADProperty(new PluginWeb_Property { PropertyName = "Floor", PropertyDefinitionMasterID = 7, PropertyType = PropertyDataType.Text, TextValue = "2" });

            PluginWeb_Property shown = PluginWeb_Property.From(stored, stored);

            Assert.Equal("Floor", shown.PropertyName);
            Assert.Equal(7L, (long)shown.PropertyDefinitionMasterID);
            Assert.Equal("2", shown.TextValue);
            Assert.Null(stored.GetColumnWidth());
        }
    }
}
