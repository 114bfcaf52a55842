using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A property of a BoxCAD file
    /// </summary>
    public class BoxCADProperty
    {
        /// <summary>
        /// BoxCAD internal id of the property definition
        /// </summary>
        public EntityId PropertyDefinitionMasterID { get; set; }
        /// <summary>
        /// Type of property
        /// </summary>
        public PropertyTypeEnum PropertyType { get; set; }
        /// <summary>
        /// The name of the property
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// The type of these values is given by PropertyType. The name of each property is the only
        /// hint to which one applies.
        /// </summary>
        public string DummyString { get; set; }
        public DateTime? DummyDateTime { get; set; }
        /// <summary>
        /// A list of strings for the property, kept apart from the single-value members above.
        /// </summary>
        public List<string> DropdownValues { get; set; }
    }
}
