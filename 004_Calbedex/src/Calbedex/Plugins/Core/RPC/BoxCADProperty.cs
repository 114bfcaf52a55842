/*
 * Holds one property entry for a file, keyed by a bln master ID and typed by PropertyTypeEnum,
 * with DummyString, a nullable DummyDateTime and a list of dropdown values.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.BigBlue;
using Calbedex.Plugins.Core.RPC.BigBlue;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADProperty
    {
        public ilo.bln PropertyDefinitionMasterID { get; set; }

        public PropertyTypeEnum PropertyType { get; set; }

        public string DummyString { get; set; }

        public DateTime? DummyDateTime { get; set; }

        public List<string> DropdownValues { get; set; }

        public string PropertyName { get; set; }
    }
}
