namespace Calbedex.Plugins.Core.RPC
{
	/// <summary>
	/// Request to check one file name before uploading it into a folder.
	/// </summary>
	public class ValidateFileNameData
	{
		/// <summary>
		/// the name of the file.
		/// </summary>
		public string FileName { get; set; }

		public string GUID { get; set; }

		/// <summary>
		/// the folderID where this file should be uploaded.
		/// </summary>
		public long FolderID { get; set; }
	}
}
