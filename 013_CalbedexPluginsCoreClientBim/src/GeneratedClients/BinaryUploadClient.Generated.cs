/*
 * Wraps the service's upload commands as methods. Each method builds a RequestBuilder named after
 * its command and stamped with _version. It adds the file bytes and string or 64-bit numeric
 * attributes, then hands the request to the inherited ExecuteRequest. The multipart calls all
 * carry slotGuid and filename, so a part upload and a cancel name the same upload through those
 * two values.
 */
namespace Calbedex.Plugins.Core.Client.Bim.GeneratedClients
{
	#region using

	using System.Xml.Schema;

	#endregion

	internal class BinaryUploadClient : XmlApiClientBase
	{
		#region Constructors

		/// <summary>
		/// Version stamped on every command that NewCommand builds; because it is protected and not
		/// readonly, a subclass can change it before it sends requests.
		/// </summary>
		protected int _version = 1;
		public BinaryUploadClient(string serviceurl) : base(serviceurl, null)
		{
		}

		#endregion

		#region General

		#region Util 
		/// <summary>
		/// Every command method goes through here, so a change to _version changes all of them at
		/// once.
		/// </summary>
		protected RequestBuilder NewCommand(string name)
		{
			return new RequestBuilder(name, _version);
		}
		#endregion

		#endregion

			#region Methods
			
			public void MultiPartCancelUpload(string slotGuid, string filename)
			{
				ExecuteRequest(NewCommand("MultiPartCancelUpload")
					.AddAttribute("slotGuid", slotGuid)
					.AddAttribute("filename", filename));
			}
			
			/// <summary>
			/// Sends fileData in one request with a checksum and no offset or total size.
			/// </summary>
			public void Upload3(byte[] fileData, string filename, string slotGuid, string checksum)
			{
				ExecuteRequest(NewCommand("Upload3")
					.AddObject("fileData", fileData)
					.AddAttribute("filename", filename)
					.AddAttribute("slotGuid", slotGuid)
					.AddAttribute("checksum", checksum));
			}
			
			/// <summary>
			/// Sends one chunk, placed by offset within totalsize; both are long, so positions past
			/// int.MaxValue (about 2 GB) still fit.
			/// </summary>
			public void UploadPart(byte[] fileData, string filename, string slotGuid, long offset, long totalsize)
			{
				ExecuteRequest(NewCommand("UploadPart")
					.AddObject("fileData", fileData)
					.AddAttribute("filename", filename)
					.AddAttribute("slotGuid", slotGuid)
					.AddAttribute("offset", offset)
					.AddAttribute("totalsize", totalsize));
			}
			
			/// <summary>
			/// Same attributes as UploadPart with a checksum added last.
			/// </summary>
			public void UploadPart2(byte[] fileData, string filename, string slotGuid, long offset, long totalsize, string checksum)
			{
				ExecuteRequest(NewCommand("UploadPart2")
					.AddObject("fileData", fileData)
					.AddAttribute("filename", filename)
					.AddAttribute("slotGuid", slotGuid)
					.AddAttribute("offset", offset)
					.AddAttribute("totalsize", totalsize)
					.AddAttribute("checksum", checksum));
			}

			#endregion
	}
}
