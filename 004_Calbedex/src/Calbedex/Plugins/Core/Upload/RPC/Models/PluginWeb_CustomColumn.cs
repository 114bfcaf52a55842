/*
 * Describes one custom column as a set of settable fields, and the static factory builds one from
 * a FileHandlerBase by reading its getters. The width floor from the constant is applied only in
 * that factory. Fields the factory does not set keep their defaults.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        /// <summary>
        /// Floor for ColumnWidth, applied only in the factory; a width assigned through the
        /// property setter is not clamped.
        /// </summary>
        [MinimumWidth]
        private const int MinimumColumnWidth = 20;
        private string _name;
        private string _matchName;
        private PropertyValueKind _valueType;
        private int _columnWidth;
        private List<ViewKind> _types;
        private EntityId _propertyDefinitionMasterId;
        private int _sortPriority;
        private bool _allowColumnSort;
        private bool _isOptional;
        /// <summary>
        /// Starts empty rather than null, so a column created without the factory still has a
        /// non-null reason string.
        /// </summary>
        private string _cannotEditColumnReason = string.Empty;
        private bool _isVisible = true;

        public string Name { get => _name; set => _name = value; }
        public string MatchName { get => _matchName; set => _matchName = value; }
        public bool IsVisible { get => _isVisible; set => _isVisible = value; }
        public PropertyValueKind ValueType { get => _valueType; set => _valueType = value; }
        public int ColumnWidth { get => _columnWidth; set => _columnWidth = value; }
        public List<ViewKind> Types { get => _types; set => _types = value; }
        public EntityId PropertyDefinitionMasterId { get => _propertyDefinitionMasterId; set => _propertyDefinitionMasterId = value; }
        public int SortPriority { get => _sortPriority; set => _sortPriority = value; }
        public bool AllowColumnSort { get => _allowColumnSort; set => _allowColumnSort = value; }
        public bool IsOptional { get => _isOptional; set => _isOptional = value; }
        public string CannotEditColumnReason { get => _cannotEditColumnReason; set => _cannotEditColumnReason = value; }

        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(FileHandlerBase property)
        {
            // Width is the result of GetSortOrder raised to at least 20, so 12 becomes 20 and 35
            // stays 35. MatchName inserts the definition id into the format string from
            // StringTable. SortPriority, AllowColumnSort and IsOptional are filled from
            // GetRequiredCount, AllowsMultiple and HasCustomOrder as written.
            var customColumn = new PluginWeb_CustomColumn
            {
                ColumnWidth = Math.Max(property.GetSortOrder(), MinimumColumnWidth),
                ValueType = property.GetCategory(),
                Name = property.GetTitle(),
                Types = property.GetAssetTypes(),
                PropertyDefinitionMasterId = property.GetPropertyDefinitionId(),
                MatchName = string.Format(StringTable.PropertyDefinitionIdPrefix, property.GetPropertyDefinitionId()),
                IsVisible = true,
                SortPriority = property.GetRequiredCount(),
                AllowColumnSort = property.AllowsMultiple(),
                IsOptional = property.HasCustomOrder(),
                CannotEditColumnReason = property.GetCannotEditColumnReason()
            };
            return customColumn;
        }
    }
}
