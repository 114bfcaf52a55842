/*
 * Exposes a mapping service to RPC callers under the localFileMappingService namespace, passing
 * each call straight to the MappingService given at construction. Initialize returns the current
 * list of local file mapping rows, CanCommit asks the service whether a proposed list is
 * organized, and Commit hands that list over. Nothing here makes callers run CanCommit before
 * Commit. The model class holds one row's values as plain properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [RpcCommand]
    internal class LocalFileMappingServiceCommands : CommandsBase, IFileMappingCommands<List<Models.PluginWeb_LocalFileMappingData>, List<Models.PluginWeb_LocalFileMappingData>>
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every command reads it without a null
        /// check.
        /// </summary>
        private readonly MappingService _instance;

        internal LocalFileMappingServiceCommands(MappingService instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace
        {
            get { return "localFileMappingService"; }
        }

        public List<Models.PluginWeb_LocalFileMappingData> Initialize()
        {
            return this._instance.Initialize();
        }

        /// <summary>
        /// Returns the service's AreFilesOrganized result unchanged, passing commitFiles through as
        /// received.
        /// </summary>
        public bool CanCommit(List<Models.PluginWeb_LocalFileMappingData> commitFiles)
        {
            return this._instance.AreFilesOrganized(commitFiles);
        }

        public void Commit(List<Models.PluginWeb_LocalFileMappingData> commitFiles)
        {
            this._instance.Commit(commitFiles);
        }
    }
}


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LocalFileMappingData
    {
        private string localFileName;
        private string nativeFileGuid;
        /// <summary>
        /// Starts as an empty string rather than null, unlike the other string fields, so a new row
        /// reports an empty sheet number.
        /// </summary>
        private string sheetNumber = string.Empty;
        private Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown calbedexFile;
        private bool isModel = false;

        public PluginWeb_LocalFileMappingData()
        {
        }

        public string LocalFileName
        {
            get
            {
                return this.localFileName;
            }
            set
            {
                this.localFileName = value;
            }
        }

        public string NativeFileGuid
        {
            get
            {
                return this.nativeFileGuid;
            }
            set
            {
                this.nativeFileGuid = value;
            }
        }

        public string SheetNumber
        {
            get
            {
                return this.sheetNumber;
            }
            set
            {
                this.sheetNumber = value;
            }
        }

        /// <summary>
        /// The plural property name wraps a single BoxPropertyDropdown field, which is null until
        /// set.
        /// </summary>
        public Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown CalbedexFiles
        {
            get
            {
                return this.calbedexFile;
            }
            set
            {
                this.calbedexFile = value;
            }
        }

        public bool IsModel
        {
            get
            {
                return this.isModel;
            }
            set
            {
                this.isModel = value;
            }
        }
    }
}
