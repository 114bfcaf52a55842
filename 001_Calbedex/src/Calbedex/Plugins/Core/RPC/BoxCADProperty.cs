/*
 * Data contract for one custom property on a file, keyed by PropertyDefinitionMasterID and tagged
 * with a PropertyTypeEnum. Alongside the name, it carries a string field, a nullable DateTime
 * field and a list of dropdown strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.Helper;

namespace Calbedex.Plugins.Core.RPC
{
    [DataContract]
    public class BoxCADProperty
    {
        [DataMember]
        public LongKey PropertyDefinitionMasterID { get; set; }

        [DataMember]
        public PropertyTypeEnum PropertyType { get; set; }

        [DataMember]
        public string DummyString { get; set; }

        [DataMember]
        public DateTime? DummyDateTime { get; set; }

        [DataMember]
        public List<string> DropdownValues { get; set; }

        [DataMember]
        public string PropertyName { get; set; }
    }
}
