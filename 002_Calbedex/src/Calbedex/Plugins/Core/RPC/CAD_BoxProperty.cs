
namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxProperty
    {
        public string PropertyName { get; set; }

        public bool IsEditable { get; set; }

        public bool IsEdited { get; set; }

        /// <summary>
        /// Not nullable, unlike the other IDs, so it always holds a value, even if only the
        /// default.
        /// </summary>
        public EntityId PropertyDefinitionMasterID { get; set; }

        public Calbedex.Plugins.Core.RPC.PropertyTypeEnum PropertyType { get; set; }

        public string TextValue { get; set; }

        /// <summary>
        /// Null when the property has no date value.
        /// </summary>
        public System.Nullable<System.DateTime> DateTimeValue { get; set; }

        public Calbedex.Plugins.Core.RPC.CAD_Dropdown DropdownValue { get; set; }

        /// <summary>
        /// Asset types for which this property must be filled in.
        /// </summary>
        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.AssetTypeEnum> RequiredForAssetTypes { get; set; }
    }
}
