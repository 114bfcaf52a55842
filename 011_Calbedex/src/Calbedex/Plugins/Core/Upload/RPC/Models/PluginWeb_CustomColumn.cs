/*
 * Describes one column of the web list: its label, match key, value kind, width, covered asset
 * types, sort settings and editability. PluginColumnFromBoxProperty builds it from
 * CalbedexPluginColumnListData. It raises the width to a floor and derives the match key from the
 * property definition master id. The properties themselves only store values.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        private string name;
        private string matchName;
        private FieldKind valueType;
        private int columnWidth;
        /// <summary>
        /// Held by reference. The factory stores the source's own list, so later changes to that
        /// list also show up here.
        /// </summary>
        private List<FileAssetKind> customTypes;
        private EntityId propertyDefinitionMasterId;
        private int sortPriority;
        private bool allowColumnSort;
        private bool isOptional;
        /// <summary>
        /// Columns start visible, and the factory also sets IsVisible to true explicitly.
        /// </summary>
        private bool isVisible = true;
        /// <summary>
        /// Starts as the empty string rather than null.
        /// </summary>
        private string cannotEditColumnReason = string.Empty;

        public string Name
        {
            get => this.name;
            set
            {
                this.name = value;
            }
        }

        public string MatchName
        {
            get => this.matchName;
            set
            {
                this.matchName = value;
            }
        }

        public bool IsVisible
        {
            get => this.isVisible;
            set
            {
                this.isVisible = value;
            }
        }

        public FieldKind ValueType
        {
            get => this.valueType;
            set
            {
                this.valueType = value;
            }
        }

        public int ColumnWidth
        {
            get => this.columnWidth;
            set
            {
                this.columnWidth = value;
            }
        }


        public List<FileAssetKind> Types
        {
            get => this.customTypes;
            set
            {
                this.customTypes = value;
            }
        }

        public EntityId PropertyDefinitionMasterId
        {
            get => this.propertyDefinitionMasterId;
            set
            {
                this.propertyDefinitionMasterId = value;
            }
        }

        public int SortPriority
        {
            get => this.sortPriority;
            set
            {
                this.sortPriority = value;
            }
        }

        public bool AllowColumnSort
        {
            get => this.allowColumnSort;
            set
            {
                this.allowColumnSort = value;
            }
        }

        public bool IsOptional
        {
            get => this.isOptional;
            set
            {
                this.isOptional = value;
            }
        }

        public string CannotEditColumnReason
        {
            get => this.cannotEditColumnReason;
            set
            {
                this.cannotEditColumnReason = value;
            }
        }

        /// <summary>
        /// Floor for ColumnWidth in the factory. A source width of 12 becomes 20, 150 stays 150,
        /// and a negative width also ends up at 20.
        /// </summary>
        private const int MinimumColumnWidth = 20;

        /// <summary>
        /// Copies the label, value kind, types, sort settings and editability settings straight
        /// across. MatchName is "k=" followed by the string form of PropertyDefinitionMasterId, so
        /// two columns share a match key only if they share a master id.
        /// </summary>
        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(CalbedexPluginColumnListData property)
        {
            return new PluginWeb_CustomColumn
            {
                ColumnWidth = Math.Max(property.ColumnWidth, MinimumColumnWidth),
                ValueType = property.InternalDataType,
                Name = property.Label,
                Types = property.Types,
                PropertyDefinitionMasterId = property.PropertyDefinitionMasterId,
                MatchName = $"k={property.PropertyDefinitionMasterId}",
                IsVisible = true,
                SortPriority = property.SortPriority,
                AllowColumnSort = property.AllowColumnSort,
                IsOptional = property.IsOptional,
                CannotEditColumnReason = property.CannotEditColumnReason
            };
        }
    }
}
