/*
 * Carries one CAD property as plain settable members with no logic or validation, so reference
 * members and the nullable DummyDateTime may stay null.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADProperty
    {
        public EntityId PropertyDefinitionMasterID { get; set; }
        public PropertyTypeEnum PropertyType { get; set; }
        public string DummyString { get; set; }
        public DateTime? DummyDateTime { get; set; }
        public List<string> DropdownValues { get; set; }
        public string PropertyName { get; set; }
    }
}
