/*
 * Server error for an upload rejected because another upload is already running, raised by
 * KnownServerException's message check.
 */
using System.Reflection;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class UploadInProgressException : KnownServerException
    {
        public UploadInProgressException(string msg, XElement command, string url) : base("UploadInProgressException", msg, command, url) { }
    }
}
