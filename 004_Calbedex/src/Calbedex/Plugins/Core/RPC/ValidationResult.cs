using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Class for holding warning/errors to the ValidateFileName function.
    /// Errors means that the filename is not valid.
    /// Warnings mean that the filename is acceptable but something might be wrong.
    /// When a ValidationResult has no errors, then it means that the filname is valid.
    /// </summary>
    public class ValidationResult
    {
         /// <summary>
         /// The errors and warnings lists start null. A reader that checks validity by asking for
         /// "no errors" should treat both null and empty as no errors.
         /// </summary>
         private List<string> _errors;
         private List<string> _warnings;
         private string _overAllError;
         private List<KeyValueStringString> _fileGUIDToError;
         private List<KeyValueStringString> _fileGUIDToWarnings;
         private List<KeyValueStringString> _fileGUIDServerError;

         /// <summary>
         /// The lower-case member names are the names the serializer writes. Renaming these
         /// properties changes the wire names and breaks the other side of the exchange.
         /// </summary>
         public List<string> errors
         {
             get => _errors;
             set => _errors = value;
         }

         public List<string> warnings
         {
             get => _warnings;
             set => _warnings = value;
         }
         
         /// <summary>
         /// Optional, so an older payload without it leaves this null. The per-file lists below may
         /// still carry errors when this is null.
         /// </summary>
         [DataMember(IsRequired = false)]
         public string overAllError
         {
             get => _overAllError;
             set => _overAllError = value;
         }

         /// <summary>
         /// Denotes validation errors per file. The key is file guid, and the error or warning is the value
         /// </summary>
         /// <value>
         /// The file unique identifier to error.
         /// </value>
         [DataMember(IsRequired = false)]
         public List<KeyValueStringString> fileGUIDToError
         {
             get => _fileGUIDToError;
             set => _fileGUIDToError = value;
         }

         [DataMember(IsRequired = false)]
         public List<KeyValueStringString> fileGUIDToWarnings
         {
             get => _fileGUIDToWarnings;
             set => _fileGUIDToWarnings = value;
         }

         /// <summary>
         /// Server errors per file. The key is file guid, and the error is the value.
         /// </summary>
         /// <value>
         /// The file unique identifier to error.
         /// </value>
         [DataMember(IsRequired = false)]
         public List<KeyValueStringString> fileGUIDServerError
         {
             get => _fileGUIDServerError;
             set => _fileGUIDServerError = value;
         }
    }
}
