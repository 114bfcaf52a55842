/*
 * Carries a version check answer as two flags and a free-text string, each a plain read/write
 * property.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseVersionInfo
    {
        /// <summary>
        /// Both flags start false and are set independently, so nothing here stops VersionValid and
        /// NewVersionAvailable from holding any combination.
        /// </summary>
        private bool versionValid;
        private bool newVersionAvailable;
        /// <summary>
        /// Null when no text was provided.
        /// </summary>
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
