/*
 * Server error for a model that was changed or deleted while an upload ran, raised when
 * KnownServerException matches a known message.
 */
using System.Reflection;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class ChangeDuringUploadException : KnownServerException
    {
        public ChangeDuringUploadException(string msg, XElement command, string url) : base("ChangeDuringUploadException", msg, command, url) { }
    }
}
