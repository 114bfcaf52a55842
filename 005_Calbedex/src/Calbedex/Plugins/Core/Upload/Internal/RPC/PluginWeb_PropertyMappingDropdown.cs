/*
 * Holds one property-mapping dropdown's id, value, entries, selection and custom-value flag,
 * filled in through the chaining SetValue method.
 */
using System.Windows;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Internal.Utils;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Client.Web.WebSocket;
using Calbedex.Plugins.Core.Upload.Internal.WebSocket;
using Calbedex.Plugins.Core.Client.Build.Commands;
using Calbedex.Plugins.Core.Upload.Internal.Windows;



namespace Calbedex.Plugins.Core.Upload.Internal.RPC
{
    internal class PluginWeb_PropertyMappingDropdown
    {
        public int PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries;

        /// <summary>
        /// Overwrites four fields and returns this same instance so calls can be chained.
        /// AllowCustomValue keeps its previous value, and entries is stored as the caller's list
        /// object, so later changes to that list show here.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            this.PropertyMasterID = id;
            this.PropertyValue = propertyValue;
            this.Entries = entries;
            this.SelectedValue = selectedValue;

            return this;
        }

        


    }

}
