/*
 * Holds one level's IDs, name, elevation, 3D flag and user type as mutable properties with no
 * checks. Two members are marked optional with DataMember(IsRequired = false), and the default
 * drawing ID is null until set.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class LevelInfo
	{
		/// <summary>
		/// No uniqueness of this ID is enforced here.
		/// </summary>
		private string externalID;

		private string name;

		/// <summary>
		/// Stored exactly as given; nothing here fixes its unit or range, and any double, NaN
		/// included, is accepted.
		/// </summary>
		private double elevation;

		private bool has3D;

		private string defaultDrawingExternalID;

		/// <summary>
		/// Starts as Normal so a level deserialized without this optional member still has a
		/// defined type.
		/// </summary>
		private LevelUserTypeEnum userType = LevelUserTypeEnum.Normal;

		public string ExternalID
		{
			get
			{
				return this.externalID;
			}
			set
			{
				this.externalID = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public double Elevation
		{
			get
			{
				return this.elevation;
			}
			set
			{
				this.elevation = value;
			}
		}

		public bool Has3D
		{
			get
			{
				return this.has3D;
			}
			set
			{
				this.has3D = value;
			}
		}

		[DataMember(IsRequired = false)]
		public string DefaultDrawingExternalID
		{
			get
			{
				return this.defaultDrawingExternalID;
			}
			set
			{
				this.defaultDrawingExternalID = value;
			}
		}

		[DataMember(IsRequired = false)]
		public LevelUserTypeEnum UserType
		{
			get
			{
				return this.userType;
			}
			set
			{
				this.userType = value;
			}
		}
	}
}
