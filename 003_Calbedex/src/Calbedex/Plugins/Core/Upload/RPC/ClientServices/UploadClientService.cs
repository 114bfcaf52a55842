using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
    /// <summary>
    /// Defines a set of client-service commands that are specific to the IFC Upload plugin.
    /// See <see cref="BaseClientService"/> for a set of base commands that are common 
    /// to all plugins.
    /// </summary>
	internal class UploadClientService : BaseClientService
	{
        /// <summary>
        /// Form the C# Plugin Web API client namespace
        /// </summary>
		public override string ClientServiceNamespace => StringTable.Get(1859457024);

        /// <summary>
        /// Display the progress of the conversion - this should only be called once
        /// </summary>
        /// <param name="exportResult">The result of the export as defined in the web api side
        /// See <see cref="PluginWeb_ExportResult"/></param>
		public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
		{
			// Like the base commands, the page method is identified by this method's own
			// reflection data. Renaming a method or changing its parameter order changes the call
			// the page receives.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), exportResult);
		}

		/// <summary>
		/// Update the angular <see cref="File"/> values to match the ones in the plugin as it is not a shared model
		/// </summary>
		/// <param name="updatedFiles">Files to be updated</param>
		public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
		{
			// The page keeps its own copy of the files, so every change made in the plugin must be
			// pushed through here to stay in sync.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), updatedFiles);
		}

		/// <summary>
		/// Display a warning message in the file's segment manager
		/// </summary>
		/// <param name="fileGUID">GUID of the source file</param>
		/// <param name="msg">Warning message</param>
		/// <param name="handle">targetted handle {ifc,db}</param>
		public void AddWarningMsgForFile(string fileGUID, string msg, string handle)
		{
			// The handle selects the target segment, ifc or db, as listed in the parameter doc.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
		}

		/// <summary>
		/// Display an error message in the file's segment manager
		/// </summary>
		/// <param name="fileGUID">GUID of the source file</param>
		/// <param name="msg">Error Message</param>
		/// <param name="handle">targetted handle {ifc,db}</param>
		public void AddErrorMsgForFile(string fileGUID, string msg, string handle)
		{
			// Same routing as AddWarningMsgForFile, but shown as an error.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
		}

		/// <summary>
		/// Update the visibility of columns in the datagrid
		/// </summary>
		/// <param name="columnId">The Id of the column to be updated</param>
		/// <param name="newVisibility">The new visibility state to update the column with</param>
		public void UpdateColumnVisibility(EntityId columnId, bool newVisibility)
		{
			// Sends a single column change. Several columns need one call each.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), columnId, newVisibility);
		}

		/// <summary>
		/// Update the error overlay parameters with valid properties
		/// </summary>
		/// <param name="errorParams">Required params used in the error overlay</param> 
		public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams)
		{
			// The whole parameter object is sent in one call, so every field the overlay needs
			// must be set before calling.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), errorParams);
		}

		/// <summary>
		/// Generate model types
		/// </summary>
		/// <param name="customPropertyIdEnum">Custom property id</param> 
		/// <param name="customMappingPropertyId">Custom mapping property id</param> 
		public void ModelTypesGenerator(CustomPropertyId customPropertyIdEnum, CustomMappingPropertyId customMappingPropertyId)
		{
			// Both ids are sent as given. The page decides what to generate from them.
			InvokeClientMethod(MethodBase.GetCurrentMethod(), customPropertyIdEnum, customMappingPropertyId);
		}
	}
}
