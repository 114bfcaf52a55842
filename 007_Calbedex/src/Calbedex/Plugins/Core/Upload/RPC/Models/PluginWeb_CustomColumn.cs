using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Column description sent to the web panel for one box property.
    /// </summary>
    internal class PluginWeb_CustomColumn
    {
        /// <summary>
        /// Width floor for built columns; marked Ignore.
        /// </summary>
        [Swizzle]
        private const int MinimumColumnWidth = 20;

        public string Name { get; set; }
        public string MatchName { get; set; }
        public bool IsVisible { get; set; } = true;
        public FieldType ValueType { get; set; }
        public int ColumnWidth { get; set; }
        public List<AssetType> Types { get; set; }
        public EntityId PropertyDefinitionMasterId { get; set; }
        public int SortPriority { get; set; }
        public bool AllowColumnSort { get; set; }
        public bool IsOptional { get; set; }
        public string CannotEditColumnReason { get; set; } = String.Empty;

        /// <summary>
        /// Maps a property handler to a column. The width is the handler's column width, but never below 20:
        /// a width of 5 gives 20, a width of 80 gives 80. The match name formats the definition
        /// id into a resource pattern, so it changes with the id.
        /// </summary>
        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(PluginPropertyHandler property)
        {
            return new PluginWeb_CustomColumn()
            {
                ColumnWidth = Math.Max(property.GetColumnWidth(), MinimumColumnWidth),
                ValueType = property.GetDataKind(),
                Name = property.GetHandlerName(),
                Types = property.GetAssetTypes(),
                PropertyDefinitionMasterId = property.GetDefinitionId(),
                MatchName = string.Format(ResourceStringLoader.LookupString(1372573701), property.GetDefinitionId()),
                IsVisible = true,
                SortPriority = property.GetSortPriority(),
                AllowColumnSort = property.CanSort(),
                IsOptional = property.IsOptional(),
                CannotEditColumnReason = property.GetNonEditableReason(),
            };
        }
    }
}
