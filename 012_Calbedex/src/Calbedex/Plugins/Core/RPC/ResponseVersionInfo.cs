using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Result of the version check. VersionValid and NewVersionAvailable are separate flags, so a
    /// valid version can still have a newer one available.
    /// </summary>
    public class ResponseVersionInfo
    {
        private bool m_versionValid;
        private bool m_newVersionAvailable;
        /// <summary>
        /// This can be null when the server sends no extra text.
        /// </summary>
        private string m_extraInformation;

        public bool VersionValid
        {
            get { return m_versionValid; }
            set { m_versionValid = value; }
        }
        public bool NewVersionAvailable
        {
            get { return m_newVersionAvailable; }
            set { m_newVersionAvailable = value; }
        }
        public string ExtraInformation
        {
            get { return m_extraInformation; }
            set { m_extraInformation = value; }
        }
    }
}
