/*
 * Provides two checks for the BoxComments command. One tells whether the OS is Windows 10 or
 * newer, read through ntdll's RtlGetVersion. The other tells whether the CalbedexCollabDebug
 * environment variable allows the command.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public partial class BoxComments : IExternalCommand
	{

		#region RtlGetVersion Win32 P/Invoke and definitions
		/// <summary>
		/// Sequential layout and a 128-character inline service pack string make this match the
		/// structure RtlGetVersion fills in.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct OsVersionInfo
		{
			internal int InfoSize;
			internal int MajorVersion;
			internal int MinorVersion;
			internal int BuildNumber;
			internal int PlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			internal string ServicePackName;
			internal ushort ServicePackMajor;
			internal ushort ServicePackMinor;
			internal short SuiteMask;
			internal byte ProductType;
			internal byte Reserved;
		}

		[DllImport("ntdll.dll", EntryPoint = "RtlGetVersion", SetLastError = true)]
		internal static extern bool RtlGetVersion(ref OsVersionInfo versionInfo);
		#endregion

		#region Calbedex specific methods

		internal bool IsWindows10OrNewer()
		{
			var osVersionInfo = new OsVersionInfo();
			var os = Environment.OSVersion;
			OsVersionInfo versionInfo;
			versionInfo = new OsVersionInfo();
			var size = Marshal.SizeOf(typeof(OsVersionInfo));
			// RtlGetVersion needs the size field set to the structure's size before the call.
			versionInfo.InfoSize = size;

			var result = versionInfo;
			osVersionInfo = result;
			RtlGetVersion(ref osVersionInfo);
			// Only the platform comes from Environment.OSVersion; the major version comes from the
			// structure filled above.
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

		/// <summary>
		/// Looks only at the first three letters of the variable, upper-cased. A value starting
		/// with "true" or "sta" in any case gives false. Any other value, or no variable at all,
		/// gives true. A value shorter than three characters makes Substring throw.
		/// </summary>
		internal bool IsCorrectEnvironment()
		{
			var environnement = Environment.GetEnvironmentVariable("CalbedexCollabDebug")?.ToUpper().Substring(0, 3);
			switch (environnement)
			{
				case "TRU":
					return false;
				case "STA":
					return false;
				case "TEA":
					return true;
				default:
					return true;
			}
		}

		#endregion
	}
}
