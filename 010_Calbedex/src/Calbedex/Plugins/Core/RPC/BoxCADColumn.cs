using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Describes one metadata column: which property definition it shows, its value type and its
    /// width.
    /// </summary>
    public class BoxCADColumn
    {
        /// <summary>
        /// The PropertyDefinitionMasterID for this column.
        /// </summary>
        public hu PropertyDefinitionMasterID { get; set; }

        /// <summary>
        /// The column name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The property type.
        /// </summary>
        public PropertyTypeEnum ValueType { get; set; }

        /// <summary>
        /// The column width.
        /// </summary>
        public int ColumnWidth { get; set; }

        /// <summary>
        /// Lists the asset types this column applies to.
        /// </summary>
        public List<AssetTypeEnum> Types { get; set; }

    }
}
