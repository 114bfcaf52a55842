/*
 * Holds a version-check reply as three independent values: a validity flag, a newer-version flag
 * and free text. Nothing ties them together, so a reply may set both flags or neither, and the
 * text stays null unless it is assigned.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseVersionInfo
    {
        private bool versionValid;
        private bool newVersionAvailable;
        private string extraInformation;

        public bool VersionValid
        {
            get
            {
                return this.versionValid;
            }
            set
            {
                this.versionValid = value;
            }
        }

        public bool NewVersionAvailable
        {
            get
            {
                return this.newVersionAvailable;
            }
            set
            {
                this.newVersionAvailable = value;
            }
        }

        public string ExtraInformation
        {
            get
            {
                return this.extraInformation;
            }
            set
            {
                this.extraInformation = value;
            }
        }
    }
}
