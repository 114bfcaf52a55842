/*
 * Holds one building's two integer IDs, name, cache path and tag as mutable properties, none of
 * them validated. Only Tag is marked optional with DataMember(IsRequired = false).
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class ViewBuilding
	{
		private int buildingID;

		private int baseID;

		private string name;

		/// <summary>
		/// Kept as a plain string; nothing here checks that it names an existing path.
		/// </summary>
		private string cachePath;

		private string tag;

		public int BuildingID
		{
			get
			{
				return this.buildingID;
			}
			set
			{
				this.buildingID = value;
			}
		}

		public int BaseID
		{
			get
			{
				return this.baseID;
			}
			set
			{
				this.baseID = value;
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

		public string CachePath
		{
			get
			{
				return this.cachePath;
			}
			set
			{
				this.cachePath = value;
			}
		}

		[DataMember(IsRequired = false)]
		public string Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}
	}
}
