/*
 * Holds one building's name, a BuildingStatusEnum value with free-text detail, and an integer
 * SiteRightsID. The properties are plain field accessors; left unset, Status holds the enum value
 * 0 and SiteRightsID holds 0.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class BuildingStatus
    {
		private string _name;

		private BuildingStatusEnum _status;

		private string _statusDetail;

		private int _siteRightsId;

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

		public BuildingStatusEnum Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

		public string StatusDetail
		{
			get
			{
				return _statusDetail;
			}
			set
			{
				_statusDetail = value;
			}
		}

		public int SiteRightsID
		{
			get
			{
				return _siteRightsId;
			}
			set
			{
				_siteRightsId = value;
			}
		}
	}
}
