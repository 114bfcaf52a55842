/*
 * Reports whether a version is valid, whether a newer one exists, and extra text.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseVersionInfo
    {
        public bool VersionValid { get; set; }

        public bool NewVersionAvailable { get; set; }

        public string ExtraInformation { get; set; }
    }
}
