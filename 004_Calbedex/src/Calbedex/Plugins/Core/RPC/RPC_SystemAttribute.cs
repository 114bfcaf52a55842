using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// System attribute names/mappings for physical room
    /// </summary>
    public class RPC_SystemAttribute
    {
        public string TargetType;

        /// <summary>
        /// Layer field ID
        /// </summary>
        public int LayerFieldID;

        public string MatchName;

        public string ColumnName;

        public string Name;

        public RPC_SystemAttributeTypeEnum Type;

        /// <summary>
        /// Matched attribute in Revit
        /// </summary>
        public string MatchedAttributeName;
    }
}
