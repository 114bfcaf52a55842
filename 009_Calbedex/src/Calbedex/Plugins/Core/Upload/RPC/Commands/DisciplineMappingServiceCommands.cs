namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Client.Shared.Models;
    using Calbedex.Plugins.Core.Upload.RPC.Models;

    /// <summary>
    /// The Commands used by the discipline mapping.
    /// </summary>
    [RpcCommand]
    internal class DisciplineMappingServiceCommands : PluginCommands, IDisciplineMappingCommands
    {
        /// <summary>
        /// All commands delegate to this mapper; the page calls them by name under the namespace
        /// below.
        /// </summary>
        private readonly DisciplineMapper _instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisciplineMappingServiceCommands"/> class.
        /// </summary>
        /// <param name="instance">Service Window instance.</param>
        internal DisciplineMappingServiceCommands(DisciplineMapper instance)
        {
            _instance = instance;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Calbedex.Plugins.Core.Upload.RPC.Commands";

        /// <summary>
        /// Gets Mapping files.
        /// </summary>
        /// <returns>The Mapping files.</returns>
        public List<PluginWeb_File> GetMappingFiles()
        {
            // Files are read from the mapper each call, so the page sees its current state.
            return _instance.GetDrawingFiles();
        }

        /// <summary>
        /// Gets SourceProperties.
        /// </summary>
        /// <returns>The source properties.</returns>
        public List<KeyValueRpc_IdString> GetSourceProperties()
        {
            // Source properties come from a static default list and do not depend on the mapper's
            // state.
            return DisciplineMapper.GetDefaultKeyValues();
        }

        /// <summary>
        /// Gets TargetProperties.
        /// </summary>
        /// <returns>The target properties.</returns>
        public List<KeyValueRpc_IdString> GetTargetProperties()
        {
            // Targets are built from the mapper's disciplines on each call.
            return _instance.BuildDisciplineIdValues();
        }

        /// <summary>
        /// Commit Discipline Mapping.
        /// </summary>
        /// <param name="propertyChanges">Changes for Discipline.</param>
        /// <param name="mappings">Mapping for properties.</param>
        /// <returns>Returns bool if it was successfully commited.</returns>
        public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings)
        {
            // Property changes and mappings are committed together; the result tells the page
            // whether the commit succeeded.
            return _instance.CommitDisciplineMapping(propertyChanges, mappings);
        }

        /// <summary>
        /// Gets the saved mappings.
        /// </summary>
        /// <returns>The saved mappings.</returns>
        public List<KeyValueRpc_IdString>? GetSavedMappings()
        {
            // May return null when no mapping has been saved; the page must accept a missing
            // value.
            return _instance.BuildSelectedDisciplineValues();
        }

        /// <summary>
        /// Resets the revit plugin property mappings to the initial values, the last time the dialog was opened.
        /// </summary>
        /// <returns>Whether any values were changed.</returns>
        public bool RevertMappingToInitialState()
        {
            // Despite the name, this delegates to SaveDisciplineSelection; the result reports
            // whether any value changed.
            return _instance.SaveDisciplineSelection();
        }

        /// <summary>
        /// Gets the saved user input mappings.
        /// </summary>
        /// <returns>The saved user input mappings.</returns>
        public List<KeyValueRpc_IdString>? GetSavedUserInputMappings()
        {
            // Constant values the user typed in are returned apart from property mappings and may
            // be null.
            return _instance.BuildConstantDisciplineValues();
        }

        /// <summary>
        /// Gets the property values on files.
        /// </summary>
        /// <param name="fileGuids">The file guids.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="propertyId">The property id.</param>
        /// <returns>A list of values and files for that property.</returns>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, Identifier2 propertyId)
        {
            // Values are collected only for the given file guids and the single property named.
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
