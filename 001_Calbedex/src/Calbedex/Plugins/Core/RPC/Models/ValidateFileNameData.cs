/*
 * Bundles a file name, a GUID string and a numeric folder ID.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class ValidateFileNameData
    {
        public string FileName { get; set; }

        public string GUID { get; set; }

        public long FolderID { get; set; }
    }
}
