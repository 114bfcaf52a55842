/*
 * Describes one file: its identifier and raw bytes, a geometry selection and a bounding volume as
 * strings, room and polygon counts, and a main-file flag. Three further members are declared
 * optional: a gross polygon count, a payload GUID string and a DrawingInfo. Each property stores
 * and returns its value as given.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class FragmentInfo
    {
		private string _fileId;

		/// <summary>
		/// The setter keeps the caller's array rather than a copy, so writing into that array later
		/// changes FileData as well.
		/// </summary>
		private byte[] _fileData;

		private string _geometrySelection;

		private string _boundingVolume;

		private int _roomCount;

		private int _polygonCount;

		private bool _isMainFile;

		private int _grossPolygonCount;

		private string _payloadGuid;

		private DrawingInfo _drawing;

		public string FileID
		{
			get
			{
				return _fileId;
			}
			set
			{
				_fileId = value;
			}
		}

		public byte[] FileData
		{
			get
			{
				return _fileData;
			}
			set
			{
				_fileData = value;
			}
		}

		public string GeometrySelection
		{
			get
			{
				return _geometrySelection;
			}
			set
			{
				_geometrySelection = value;
			}
		}

		public string BoundingVolume
		{
			get
			{
				return _boundingVolume;
			}
			set
			{
				_boundingVolume = value;
			}
		}

		public int RoomCount
		{
			get
			{
				return _roomCount;
			}
			set
			{
				_roomCount = value;
			}
		}

		public int PolygonCount
		{
			get
			{
				return _polygonCount;
			}
			set
			{
				_polygonCount = value;
			}
		}

		public bool IsMainFile
		{
			get
			{
				return _isMainFile;
			}
			set
			{
				_isMainFile = value;
			}
		}

		/// <summary>
		/// When a payload omits this member, it stays 0, the same value as a true gross count of
		/// zero.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int GrossPolygonCount
		{
			get
			{
				return _grossPolygonCount;
			}
			set
			{
				_grossPolygonCount = value;
			}
		}

		[DataMember(IsRequired = false)]
		public string PayloadGuid
		{
			get
			{
				return _payloadGuid;
			}
			set
			{
				_payloadGuid = value;
			}
		}

		/// <summary>
		/// When this is omitted, it stays null, so readers must check for null before using the
		/// drawing's fields.
		/// </summary>
		[DataMember(IsRequired = false)]
		public DrawingInfo Drawing
		{
			get
			{
				return _drawing;
			}
			set
			{
				_drawing = value;
			}
		}
	}
}
