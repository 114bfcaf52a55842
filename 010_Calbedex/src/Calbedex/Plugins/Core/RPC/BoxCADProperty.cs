/*
 * Holds one property's definition ID, type and name, an optional list of dropdown values, and a
 * string or nullable date value.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADProperty
    {
        public hu PropertyDefinitionMasterID { get; set; }

        public PropertyTypeEnum PropertyType { get; set; }

        public string DummyString { get; set; }

        public DateTime? DummyDateTime { get; set; }

        public List<string> DropdownValues { get; set; }

        public string PropertyName { get; set; }
    }
}
