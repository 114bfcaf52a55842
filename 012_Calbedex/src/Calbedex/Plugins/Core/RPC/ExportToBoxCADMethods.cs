using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Column information for how properties are listed in BoxCAD, including the width of each column and which asset types the properties apply for.
    /// </summary>
    public class BoxCADColumn
    {
        /// <summary>
        /// BoxCAD internal id of the property definition
        /// </summary>
        public EntityId PropertyDefinitionMasterID { get; set; }

        /// <summary>
        /// Name of the property
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Type of the value shown in the column
        /// </summary>
        public PropertyTypeEnum ValueType { get; set; }
        /// <summary>
        /// The width of the column
        /// </summary>
        public int ColumnWidth { get; set; }
        /// <summary>
        /// The type(s) of asset to which the column applies.
        /// </summary>
        public List<AssetTypeEnum> Types { get; set; }
    }





}
