using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Our little ribbon button for adding comments on boxes
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public partial class BoxComments : IExternalCommand
    {
        [DllImport("ntdll.dll", EntryPoint = "RtlGetVersion", SetLastError = true)]
        internal static extern bool RtlGetVersion(ref OsVersionInfo versionInfo);

        internal bool IsWindows10OrNewer()
        {
            OsVersionInfo osVersionInfo;

            OperatingSystem os = Environment.OSVersion;

            osVersionInfo = new OsVersionInfo();
            // The native call reads Size to know the structure layout, so it has to be set before
            // the call.
            osVersionInfo.Size = Marshal.SizeOf(typeof(OsVersionInfo));

            RtlGetVersion(ref osVersionInfo);

            // RtlGetVersion is used because it reports the real major version, whatever
            // compatibility settings the Environment.OSVersion value may reflect.
            if (os.Platform != PlatformID.Win32NT)
            {
                return false;
            }


            if (osVersionInfo.MajorVersion < 10)
            {
                return false;
            }

            return true;
        }

        internal bool IsCorrectEnvironment()
        {
            // Taking only the first three upper-cased characters is enough to match the prefixes
            // below. A value shorter than three characters makes Substring throw, while a missing
            // variable gives null and falls through to true.
            string vendor = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER")?.ToUpper().Substring(0, 3);

            switch (vendor)
            {
                case "VIR": // VIRTUAL
                    return false;
                case "VMW": // VMware
                    return false;
                default:
                    break;
            }

            return true;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OsVersionInfo
        {
            // The Size field must be set to Marshal.SizeOf(typeof(OsVersionInfo))
            internal int Size;
            internal int MajorVersion;
            internal int MinorVersion;
            internal int BuildNumber;
            internal int PlatformId;
            /// <summary>
            /// The inline 128-character buffer must match the native structure layout for the
            /// marshalled size to be correct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            internal string CsdVersion;
            internal ushort ServicePackMajor;
            internal ushort ServicePackMinor;
            internal short SuiteMask;
            internal byte ProductType;
            internal byte Reserved;
        }
    }
}
