/*
 * Adds OS and environment checks to the Box Comments command and defines when its button is
 * enabled. The Windows check reads the real version through RtlGetVersion, which, unlike
 * Environment.OSVersion, does not depend on the application's compatibility manifest. The
 * environment check looks only at the drive letter of the Windows directory. The availability
 * class enables the button only for a project document while the comments pane is not already
 * shown.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public partial class BoxComments : IExternalCommand
    {

        /// <summary>
        /// Field order and types mirror the native extended OS version structure, so the native
        /// call can fill it in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OsVersionInfoEx
        {
            internal int OsVersionInfoSize;

            internal int MajorVersion;

            internal int MinorVersion;

            internal int BuildNumber;

            internal int PlatformId;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
            internal string CsdVersion;

            internal ushort ServicePackMajor;

            internal ushort ServicePackMinor;

            internal short SuiteMask;

            internal byte ProductType;

            internal byte Reserved;
        }
        [DllImport("ntdll.dll", SetLastError = true)]
        internal static extern bool RtlGetVersion(ref OsVersionInfoEx versionInfo);
        internal bool IsWindows10OrNewer()
        {
            OsVersionInfoEx versionInfo = default(OsVersionInfoEx);
            OperatingSystem environmentVersion = Environment.OSVersion;
            // The native call expects this size field to be set to the structure's size before it
            // fills in the rest.
            versionInfo.OsVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(OsVersionInfoEx));
            OsVersionInfoEx versionInfoCopy = versionInfo;
            RtlGetVersion(ref versionInfoCopy);
            if (environmentVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            if (versionInfoCopy.MajorVersion < 10)
            {
                return false;
            }
            return true;
        }

        internal bool IsCorrectEnvironment()
        {
            // Takes the uppercased first three characters of the Windows directory: "c:\Windows"
            // gives "C:\", which returns false. A missing variable gives null, which matches none
            // of the cases and returns true.
            string windowsProvider = Environment.GetEnvironmentVariable("windir")?.ToUpper().Substring(0, 3);
            if (windowsProvider == "C:\\")
            {
                return false;
            }
            if (windowsProvider == "D:\\")
            {
                return false;
            }
            if (windowsProvider == "E:\\")
            {
                return true;
            }
            return true;
        }
    }

    public class BoxCommentsAvailability : IExternalCommandAvailability
    {

        public const string CLASS_NAME = "Calbedex.Plugins.Revit.BoxCommentsAvailability";
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            bool result;
            if (applicationData.ActiveUIDocument?.ActiveView?.Document == null)
            {
                return false;
            }

            if (applicationData.ActiveUIDocument.ActiveView.Document.IsFamilyDocument || CommentsPaneApplication.ControlledApplication == null)
            {
                return false;
            }

            try
            {
                // The button is enabled only while the comments pane is hidden; if looking up the
                // pane throws, the button stays enabled.
                result = !CommentsPaneApplication.ControlledApplication.GetDockablePane(CommentsPaneApplication.CommentsPaneId).IsShown();
            }
            catch
            {
                return true;
            }

            return result;
        }
    }
}
