/*
 * Describes one column: a property-definition master key, a name, a value type, a width and a list
 * of asset types, each behind a plain get/set property; Types is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADColumn
    {
        LongKey propertyDefinitionMasterID;
        string name;
        PropertyTypeEnum valueType;
        int columnWidth;
        List<AssetTypeEnum> types;

        public LongKey PropertyDefinitionMasterID { get => propertyDefinitionMasterID; set => propertyDefinitionMasterID = value; }
        public string Name { get => name; set => name = value; }
        public PropertyTypeEnum ValueType { get => valueType; set => valueType = value; }
        public int ColumnWidth { get => columnWidth; set => columnWidth = value; }
        public List<AssetTypeEnum> Types { get => types; set => types = value; }

    }
}
