/*
 * Exposes upload operations to script callers under the "uploadServiceCommands" namespace by
 * forwarding each call to the execution context it was built with. Most methods first write a
 * debug log line naming the running method. They then delegate either to the context directly or
 * through its upload session or discipline catalog. The same context reference is also passed to
 * the base class, so both work on one context. GetFolders also feeds the folders it fetched into
 * the session's visibility mappings before returning them.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
	/// <summary>
	/// Wrapper class to be able to use the upload service from JavaScript
	/// </summary>
	[CollabFeature]
	internal class UploadServiceCommands : AbstractServiceCommand, IExportHost
	{
		/// <summary>
		/// Same context handed to the base constructor; kept here for the forwarding calls.
		/// </summary>
		private readonly ExecutionContext _host;

		internal UploadServiceCommands(ExecutionContext host) : base(host)
		{
			this._host = host;
		}

		public override string CommandsNamespace => "uploadServiceCommands";

		/// <inheritdoc/>
		public string ChangeIFCConfiguration()
		{
			// The method name comes from reflection at run time; the null-conditional keeps a null
			// method from throwing, and a null name concatenates as empty text.
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name + " (IFC configuration)", null);
			return this._host.ChangeIFCConfiguration();
		}

		/// <inheritdoc/>
		public bool CustomWindow(string windowName, List<string> fileIdsSelected)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name + " | windowName: " + windowName, null);
			return this._host.CustomWindow(windowName, fileIdsSelected);
		}

		/// <inheritdoc/>
		public string GetSelectedBuildingName()
		{
			DiagnosticLogger.LogDebug("Upload service query: " + MethodBase.GetCurrentMethod()?.Name, null);
			// The building name is read from the current upload session rather than from the
			// context itself.
			return this._host.GetUploadSession().GetSelectedBuildingName();
		}

		/// <inheritdoc/>
		public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			return this._host.GetUploadComponentInfo();
		}

		/// <inheritdoc/>
		public PluginWeb_FilePreview GetPreviewData(string guid)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			return this._host.GetPreviewData(guid);
		}

		/// <inheritdoc/>
		public List<KeyValueStringString> GetPreviewDisplayProperties(string guid)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			var propertiesList = this._host.GetPreviewDisplayProperties(guid);
			// Converts each pair into the RPC key-value type, keeping order; for example, a pair
			// with Key "Height" and Value "3.2" becomes KeyValueStringString("Height", "3.2").
			return propertiesList.Select(x => new KeyValueStringString(x.Key, x.Value)).ToList();
		}

		/// <inheritdoc/>
		public void UpdatePreviewSelections(string fileGuid, PluginWeb_PreviewSelection selection)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			this._host.UpdatePreviewSelections(fileGuid, selection);
		}

		/// <inheritdoc/>
		public void ExportFiles(List<string> fileIdsToExport, PluginWeb_UploadExportSettings settings)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			this._host.ExportFiles(fileIdsToExport, settings);
		}

		/// <inheritdoc/>
		public bool ShouldShowUploadSideBar()
		{
			// Called without the debug log line that most other members write.
			return this._host.ShouldShowUploadSideBar();
		}

		/// <inheritdoc/>
		public PluginWeb_UploadSideBar GetUploadSideBar()
		{
			return this._host.GetUploadSideBar();
		}

		/// <inheritdoc/>
		public List<string> GetDisciplinesList()
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			// Disciplines come from the context's discipline catalog, not from the upload session.
			return this._host.GetDisciplineCatalog().GetDisciplinesList();
		}

		/// <inheritdoc/>
		public void LogToPluginLog(string message, bool reportToServerAsError)
		{
			// Writes the message at debug level with the class name prefixed directly, with no
			// separator between the two.
			DiagnosticLogger.LogDebug(nameof(UploadServiceCommands) + message, null);
		}

		/// <inheritdoc/>
		public List<PluginWeb_Folder> GetFolders()
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			var folders = this._host.GetFolders();

			// Update visibility cache
			this._host.GetUploadSession().UpdateFolderVisibilityMappings(folders);

			// Returns the same folder list that was just handed to the session's visibility
			// update, so script callers get what the mappings were built from.
			return folders;
		}

		/// <inheritdoc/>
		public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, EntityId propertyMasterId, object newValue)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			// The fourth argument is fixed to false for every call made from script.
			return this._host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue, false);
		}

		/// <inheritdoc/>
		public void CheckPropertyOnModel(PluginWeb_File modelFile)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			this._host.CheckPropertyOnModel(modelFile);
		}

		/// <inheritdoc/>
		public int GetInitialNameFormatOption()
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			// Falls back to index 0 when there is no upload session or the session has no
			// name-format option; otherwise the option's own index is returned.
			return this._host.GetUploadSession()?.NameFormatOption?.GetIndex() ?? 0;
		}

		/// <inheritdoc/>
		public List<EntityId> GetNameFormatKeys()
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			// Name-format properties come from the static key provider rather than the host, so
			// this result does not depend on the upload session.
			var propertyList = PropertyKeyProvider.GetNameFormatProperties();
			// Keeps only each entry's key, in the provider's order; for example, entries keyed A
			// and B give the list [A, B].
			return propertyList.Select(e => e.Key).ToList();
		}

		/// <inheritdoc/>
		public void UpdateVisibilityForColumns(List<EntityId> propertyIds, bool shouldColumnBeVisible)
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			this._host.UpdateVisibilityForColumns(propertyIds, shouldColumnBeVisible);
		}

		/// <inheritdoc/>
		public void OnUploadWindowInitialized()
		{
			DiagnosticLogger.LogDebug("Upload service command: " + MethodBase.GetCurrentMethod()?.Name, null);
			this._host.OnUploadWindowInitialized();
		}
	}
}
