/*
 * Holds one building view for the RPC layer as plain get/set properties over private fields, with
 * no validation or change logic. It links to its main uploaded file through a ViewFragment. The
 * FileName, UploadedDate and FileType properties are marked as optional DataMembers.
 */
using System;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class ViewBuildingModel
	{	
		private int id;
		public int ID
		{
			get { return id; }
			set { id = value; }
		}
		

		private int buildingId;
		public int BuildingID
		{
			get { return buildingId; }
			set { buildingId = value; }
		}


		private string name;
        public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private string externalID;
		public string ExternalID
		{
			get { return externalID; }
			set { externalID = value; }
		}

		private bool surroundings;
		public bool Surroundings
		{
			get { return surroundings; }
			set { surroundings = value; }
		}

		private string fileName;
		[System.Runtime.Serialization.DataMember(IsRequired = false)]
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		/// <summary>
		/// Nullable, so an unset upload date reads as null rather than the DateTime.MinValue that
		/// ViewFragment reports.
		/// </summary>
		private DateTime? uploadedDate;

		[System.Runtime.Serialization.DataMember(IsRequired = false)]
		public DateTime? UploadedDate
		{
			get { return uploadedDate; }
			set { uploadedDate = value; }
		}


		/// <summary>
		/// Null until a caller assigns a fragment.
		/// </summary>
		private ViewFragment mainUpload;

		public ViewFragment MainUpload
		{
			get { return mainUpload; }
			set { mainUpload = value; }
		}

		private FileTypeEnum fileType;
		[System.Runtime.Serialization.DataMember(IsRequired = false)]
		public FileTypeEnum FileType
		{
			get { return fileType; }
			set { fileType = value; }
		}
	}

}
