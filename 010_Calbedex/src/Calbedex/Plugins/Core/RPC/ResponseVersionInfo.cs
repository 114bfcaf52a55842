/*
 * Holds two flags and an extra text field as mutable properties; both flags default to false and
 * the text to null, and nothing relates the flags to each other.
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
