using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ValidateFileNameData
    {
    public string FileName { get; set; }
    public string GUID { get; set; }
    public long FolderID { get; set; }
    }
}
