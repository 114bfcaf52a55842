using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using System.Runtime.CompilerServices;
using Calbedex.Plugins.Core.Startup;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_Property
    {
        public bool IsFontSubtle;

        public string PropertyName { get; set; }

        public bool IsRequired { get; set; }

        public bool IsEditable { get; set; }

        public bool DoubleClickToEdit { get; set; }

        public EntityId PropertyDefinitionMasterID { get; set; }

        public PropertyTypeEnum PropertyType { get; set; }

        public string TextValue { get; set; }

        public DateTime? DateTimeValue { get; set; }

        public CAD_Dropdown DropdownValue { get; set; }

        public List<AssetTypeEnum> RequiredForAssetTypes { get; set; }

        public string EditableReason { get; set; }

        public string AdditionalText { get; set; }

        public static PluginWeb_Property From(CAD_BoxProperty boxProperty)
        {
            return new PluginWeb_Property
            {
                PropertyName = boxProperty.PropertyName,
                IsEditable = boxProperty.IsEditable,
                PropertyDefinitionMasterID = boxProperty.PropertyDefinitionMasterID,
                PropertyType = boxProperty.PropertyType,
                TextValue = boxProperty.TextValue,
                DateTimeValue = boxProperty.DateTimeValue,
                DropdownValue = boxProperty.DropdownValue,
                RequiredForAssetTypes = boxProperty.RequiredForAssetTypes,
                EditableReason = string.Empty,
                IsRequired = false
            };
        }

        public static BoxCADProperty ToBoxCADProperty(PluginWeb_Property pluginProperty)
        {
            string dummyString = pluginProperty.TextValue;
            PropertyTypeEnum propertyType = pluginProperty.PropertyType;
            if (propertyType != PropertyTypeEnum.Date)
            {
                if (propertyType != PropertyTypeEnum.Enum)
                {
                    if (pluginProperty.PropertyType != PropertyTypeEnum.Text)
                    {
                        Logger.Log($"Unknown Property Type Found {pluginProperty.PropertyType}", null);
                    }
                }
                else
                {
                    dummyString = (pluginProperty.DropdownValue.SelectedEntry?.DisplayValue ?? string.Empty);
                }
            }
            else
            {
                dummyString = (pluginProperty.DateTimeValue.HasValue ? pluginProperty.DateTimeValue.Value.Ticks.ToString() : string.Empty);
            }

            var boxCadProperty = new BoxCADProperty
            {
                PropertyDefinitionMasterID = pluginProperty.PropertyDefinitionMasterID,
                PropertyName = pluginProperty.PropertyName,
                PropertyType = pluginProperty.PropertyType
            };
            var list = pluginProperty.DropdownValue?.Entries.Select(a => a.DisplayValue).ToList();
            if (list == null)
            {
                list = new List<string>();
            }
            boxCadProperty.DropdownValues = list;
            boxCadProperty.DummyDateTime = pluginProperty.DateTimeValue;
            boxCadProperty.DummyString = dummyString;
            return boxCadProperty;
        }

        public static void CopySharedValues(PluginWeb_Property from, PluginWeb_Property to)
        {
            to.EditableReason = from.EditableReason;
            to.IsEditable = from.IsEditable;
            to.DoubleClickToEdit = from.DoubleClickToEdit;
            to.PropertyDefinitionMasterID = from.PropertyDefinitionMasterID;
            to.PropertyType = from.PropertyType;
            to.RequiredForAssetTypes = from.RequiredForAssetTypes;
            to.IsRequired = from.IsRequired;
        }

        public EntityId GetProperty()
        {
            return PropertyDefinitionMasterID;
        }
    }
}
