/*
 * Describes one column of the front-end explorer and builds it from a FileUploadHandler. The
 * static factory reads each column setting from a handler call and fills every property in one
 * object initializer, changing only the width along the way. Apart from that, instances are plain
 * get/set holders with no validation.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// As a row in the front-end explorer, this is the definition of the column.
    /// </summary>
    internal class PluginWeb_CustomColumn
    {
        /// <summary>
        /// Any columns with width smaller than this will instead be rounded up to this value
        /// </summary>
        private const int MinimumColumnWidth = 20;

        /// <summary>
        /// The factory fills Name and MatchName from the same display name, so the two start out
        /// equal.
        /// </summary>
        private string m_Name;
        private string m_MatchName;
        /// <summary>
        /// Columns are visible unless a caller sets this to false, and the factory sets it to true
        /// as well.
        /// </summary>
        private bool m_IsVisible = true;
        private PropertyTypeEnum m_ValueType;
        private int m_ColumnWidth;
        /// <summary>
        /// Stays null until set; the factory fills it from the handler's allowed asset types
        /// through AssetTypeExtensions.ToAssetTypes.
        /// </summary>
        private List<AssetTypeEnum> m_Types;
	    private int m_SortPriority;
	    private bool m_AllowColumnSort;
        private bool m_IsOptional;
        /// <summary>
        /// Starts as an empty string rather than null, so readers get empty text when no reason has
        /// been assigned.
        /// </summary>
        private string m_CannotEditColumnReason = string.Empty;

        private LongKey m_PropertyDefinitionMasterId;

        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        public string MatchName
        {
            get { return this.m_MatchName; }
            set { this.m_MatchName = value; }
        }

        public bool IsVisible
        {
            get { return this.m_IsVisible; }
            set { this.m_IsVisible = value; }
        }

        public PropertyTypeEnum ValueType
        {
            get { return this.m_ValueType; }
            set { this.m_ValueType = value; }
        }

        public int ColumnWidth
        {
            get { return this.m_ColumnWidth; }
            set { this.m_ColumnWidth = value; }
        }

        public List<AssetTypeEnum> Types
        {
            get { return this.m_Types; }
            set { this.m_Types = value; }
        }

        public LongKey PropertyDefinitionMasterId
        {
            get { return this.m_PropertyDefinitionMasterId; }
            set { this.m_PropertyDefinitionMasterId = value; }
        }

        public int SortPriority
        {
            get { return this.m_SortPriority; }
            set { this.m_SortPriority = value; }
        }

        public bool AllowColumnSort
        {
            get { return m_AllowColumnSort; }
            set { m_AllowColumnSort = value; }
        }

        public bool IsOptional
        {
            get { return m_IsOptional; }
            set { m_IsOptional = value; }
        }

        public string CannotEditColumnReason
        {
            get { return m_CannotEditColumnReason; }
            set { m_CannotEditColumnReason = value; }
        }

        /// <summary>
        /// Each call creates a new column from one handler and keeps no reference to the handler.
        /// It makes one handler call per property, and calls GetDisplayName twice.
        /// </summary>
        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(FileUploadHandler property)
        {
            var customColumn = new PluginWeb_CustomColumn
            {
                ColumnWidth = Math.Max(property.Priority(), MinimumColumnWidth),
                ValueType = property.PropertyType(),
                Name = property.GetDisplayName(),
                Types = AssetTypeExtensions.ToAssetTypes(property.AllowedAssetTypes()),
                PropertyDefinitionMasterId = property.PropertyDefinition(),
                MatchName = property.GetDisplayName(),
                IsVisible = true,
                SortPriority = property.Category(),
                AllowColumnSort = property.IsMultiValued(),
                IsOptional = property.IsOptional(),
                CannotEditColumnReason = property.GetHelpText()
            };

            return customColumn;
        }
    }
}
