/*
 * Describes a building level with its name, external ID, elevation, default drawing and user type,
 * all as plain stored properties.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class ViewLevel
	{		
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

		/// <summary>
		/// Nullable, so a missing elevation stays null instead of reading as 0.
		/// </summary>
		private double? elevation;
        public double? Elevation
		{
			get { return elevation; }
			set { elevation = value; }
		}

		private string defaultDrawingName;
        public string DefaultDrawingName
		{
			get { return defaultDrawingName; }
			set { defaultDrawingName = value; }
		}

		private string defaultDrawingExternalID;
		public string DefaultDrawingExternalID
        {
			get { return defaultDrawingExternalID; }
			set { defaultDrawingExternalID = value; }
		}

		/// <summary>
		/// When left unset, this reads as the enum's zero value.
		/// </summary>
		private LevelUserTypeEnum userType;
		public LevelUserTypeEnum UserType
        {
			get { return userType; }
			set { userType = value; }
		}
    }
}
