using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ValidationResult
    {
    /// <summary>
    /// The lower-case names are kept on purpose, because property names become the serialized
    /// member names and renaming them changes the wire shape.
    /// </summary>
    public List<string> errors { get; set; }
    public List<string> warnings { get; set; }
    [DataMember(IsRequired = false)]
    public string overAllError { get; set; }
    [DataMember(IsRequired = false)]
    public List<KeyValueStringString> fileGUIDToError { get; set; }
    /// <summary>
    /// These per-file lists pair a file GUID with a message and may be missing, so check them for
    /// null before reading.
    /// </summary>
    [DataMember(IsRequired = false)]
    public List<KeyValueStringString> fileGUIDToWarnings { get; set; }
    [DataMember(IsRequired = false)]
    public List<KeyValueStringString> fileGUIDServerError { get; set; }
    }
}
