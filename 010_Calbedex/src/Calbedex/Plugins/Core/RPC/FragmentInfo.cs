/*
 * Carries one file's data, counts, text fields and an optional DrawingInfo as mutable properties
 * without validation. Three members are marked with DataMember(IsRequired = false), so incoming
 * data may lack them, and in that case those fields keep their defaults of 0, null and null.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class FragmentInfo
	{
		private string fileID;

		private byte[] fileData;

		private string geometrySelection;

		private string boundingVolume;

		private int roomCount;

		private int polygonCount;

		private bool isMainFile;

		private int grossPolygonCount;

		private string payloadGuid;

		private DrawingInfo drawing;

		public string FileID
		{
			get
			{
				return this.fileID;
			}
			set
			{
				this.fileID = value;
			}
		}

		/// <summary>
		/// The getter and setter pass the same array reference through, so changes made to the
		/// returned bytes show up in this object.
		/// </summary>
		public byte[] FileData
		{
			get
			{
				return this.fileData;
			}
			set
			{
				this.fileData = value;
			}
		}

		public string GeometrySelection
		{
			get
			{
				return this.geometrySelection;
			}
			set
			{
				this.geometrySelection = value;
			}
		}

		public string BoundingVolume
		{
			get
			{
				return this.boundingVolume;
			}
			set
			{
				this.boundingVolume = value;
			}
		}

		public int RoomCount
		{
			get
			{
				return this.roomCount;
			}
			set
			{
				this.roomCount = value;
			}
		}

		public int PolygonCount
		{
			get
			{
				return this.polygonCount;
			}
			set
			{
				this.polygonCount = value;
			}
		}

		public bool IsMainFile
		{
			get
			{
				return this.isMainFile;
			}
			set
			{
				this.isMainFile = value;
			}
		}

		/// <summary>
		/// Nothing ties this count to PolygonCount; both are stored exactly as given, negative
		/// values included.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int GrossPolygonCount
		{
			get
			{
				return this.grossPolygonCount;
			}
			set
			{
				this.grossPolygonCount = value;
			}
		}

		[DataMember(IsRequired = false)]
		public string PayloadGuid
		{
			get
			{
				return this.payloadGuid;
			}
			set
			{
				this.payloadGuid = value;
			}
		}

		/// <summary>
		/// Null when absent or unset, so readers must check it before use.
		/// </summary>
		[DataMember(IsRequired = false)]
		public DrawingInfo Drawing
		{
			get
			{
				return this.drawing;
			}
			set
			{
				this.drawing = value;
			}
		}
	}
}
