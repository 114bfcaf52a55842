/*
 * Builds column definitions for a plugin's web grid from box properties. The static factory copies
 * a property's name, data type, sort settings, optional flag and edit-lock reason. It converts the
 * integer asset-type value into a list of asset types. It also enforces a minimum column width.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        /// <summary>
        /// Lower bound on column width: a property width of 12 becomes 20, while 150 stays 150.
        /// </summary>
        private const int MinimumColumnWidth = 20;

        public string Name { get; set; }

        public string MatchName { get; set; }

        public bool IsVisible { get; set; } = true;

        public PropertyTypeEnum ValueType { get; set; }

        public int ColumnWidth { get; set; }

        public List<AssetTypeEnum> Types { get; set; }

        public EntityId PropertyDefinitionMasterId { get; set; }

        public int SortPriority { get; set; }

        public bool AllowColumnSort { get; set; }

        public bool IsOptional { get; set; }

        public string CannotEditColumnReason { get; set; } = string.Empty;

        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BoxProperty property)
        {
            PluginWeb_CustomColumn newColumn = new PluginWeb_CustomColumn
            {
                ColumnWidth = System.Math.Max(property.Width, MinimumColumnWidth),
                ValueType = property.DataType,
                Name = property.Name,
                Types = AssetTypeParser.ConvertIntToEnumTypeArray(property.EnumPropertyType),
                PropertyDefinitionMasterId = property.PropertyMasterId,
                MatchName = property.Name,
                IsVisible = true,
                SortPriority = property.SortPriority,
                AllowColumnSort = property.AllowColumnSort,
                IsOptional = property.IsOptional,
                CannotEditColumnReason = property.CannotEditColumnReason
            };
            return newColumn;
        }
    }
}
