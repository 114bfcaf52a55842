/*
 * Describes one drawing: its external identifier and its level's identifier, its name and number,
 * discipline and subdiscipline, a DrawingTypeEnum value, a mapped flag, and three DrawingInfoVec3
 * triples named Origin, UVec and VVec. OriginalElevation and Scale are nullable doubles, so an
 * absent value stays null instead of reading as 0. Every property stores and returns its field as
 * given, with no validation.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingInfo
    {
		private string _externalId;

		private string _levelExternalId;

		private string _name;

		private string _drawingNumber;

		private bool _mapped;

		/// <summary>
		/// Null means no elevation was supplied, which stays distinct from an elevation of exactly
		/// 0.
		/// </summary>
		private double? _originalElevation;

		/// <summary>
		/// These three triples start as null, and nothing here checks that UVec and VVec are
		/// nonzero or differ from each other.
		/// </summary>
		private DrawingInfoVec3 _origin;

		private DrawingInfoVec3 _uVec;

		private DrawingInfoVec3 _vVec;

		private string _discipline;

		private string _subDiscipline;

		private DrawingTypeEnum _type;

		private double? _scale;

		public string ExternalID
		{
			get
			{
				return _externalId;
			}
			set
			{
				_externalId = value;
			}
		}

		public string LevelExternalID
		{
			get
			{
				return _levelExternalId;
			}
			set
			{
				_levelExternalId = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public string DrawingNumber
		{
			get
			{
				return _drawingNumber;
			}
			set
			{
				_drawingNumber = value;
			}
		}

		public bool Mapped
		{
			get
			{
				return _mapped;
			}
			set
			{
				_mapped = value;
			}
		}

		public double? OriginalElevation
		{
			get
			{
				return _originalElevation;
			}
			set
			{
				_originalElevation = value;
			}
		}

		public DrawingInfoVec3 Origin
		{
			get
			{
				return _origin;
			}
			set
			{
				_origin = value;
			}
		}

		public DrawingInfoVec3 UVec
		{
			get
			{
				return _uVec;
			}
			set
			{
				_uVec = value;
			}
		}

		public DrawingInfoVec3 VVec
		{
			get
			{
				return _vVec;
			}
			set
			{
				_vVec = value;
			}
		}

		public string Discipline
		{
			get
			{
				return _discipline;
			}
			set
			{
				_discipline = value;
			}
		}

		public string SubDiscipline
		{
			get
			{
				return _subDiscipline;
			}
			set
			{
				_subDiscipline = value;
			}
		}

		public DrawingTypeEnum Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Scale is declared as a member a payload may omit, unlike OriginalElevation, which
		/// carries no such attribute; when it is left out it stays null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public double? Scale
		{
			get
			{
				return _scale;
			}
			set
			{
				_scale = value;
			}
		}
	}
}
