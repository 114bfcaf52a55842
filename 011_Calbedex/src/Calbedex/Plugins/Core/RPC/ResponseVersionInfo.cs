/*
 * Carries the outcome of a version check: validity, whether a newer version exists, and free-form
 * text.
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
