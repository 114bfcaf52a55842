using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A class holding inputdata for the ValidateFileName object.
    /// </summary>
    public class ValidateFileNameData
    {
         private string _fileName;
         private string _gUID;
         /// <summary>
         /// FolderID is not nullable, so an unset request sends 0 rather than null. A receiver
         /// cannot tell "not given" from folder 0.
         /// </summary>
         private long _folderID;

         /// <summary>
         /// Gets or sets the filename to check.
         /// </summary>
         /// <value>
         /// The filename to check.
         /// </value>
         public string FileName
         {
             get => _fileName;
             set => _fileName = value;
         }

         /// <summary>
         /// This is a plain string with no format check. Any value, including null, is passed on as
         /// it is.
         /// </summary>
         public string GUID
         {
             get => _gUID;
             set => _gUID = value;
         }

         /// <summary>
         /// Gets or sets the folderID to check for validity.
         /// </summary>
         /// <value>
         /// The folderID to check for validity.
         /// </value>
         public long FolderID
         {
             get => _folderID;
             set => _folderID = value;
         }
    }
}
