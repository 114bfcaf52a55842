/*
 * Holds one building record copied from an FmBuildingInfo: a master id, an optional base building
 * id, four text fields, and a separately attached PluginWeb_Building. From fills every field
 * except BimBuilding, which stays null until a caller assigns it.
 */
using Calbedex.Plugins.Core.RPC;


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_FMBuilding
	{
		public int MasterId
		{
			get
			{
				return this.masterId;
			}
			set
			{
				this.masterId = value;
			}
		}

		public EntityId? BimBuildingBaseId
		{
			get
			{
				return this.bimBuildingBaseId;
			}
			set
			{
				this.bimBuildingBaseId = value;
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

		public string Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}

		public string Estate
		{
			get
			{
				return this.estate;
			}
			set
			{
				this.estate = value;
			}
		}

		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}

		public PluginWeb_Building BimBuilding
		{
			get
			{
				return this.bimBuilding;
			}
			set
			{
				this.bimBuilding = value;
			}
		}

		/// <summary>
		/// Copies the fields one to one; a missing source BimBuildingBaseId becomes its type's
		/// default cast to EntityId, so the result always has a value and is never null, and a null
		/// fmBuilding throws NullReferenceException.
		/// </summary>
		public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding)
		{
			return new PluginWeb_FMBuilding
			{
				MasterId = fmBuilding.MasterId,
				BimBuildingBaseId = new EntityId?((EntityId)fmBuilding.BimBuildingBaseId.GetValueOrDefault()),
				Name = fmBuilding.Name,
				Location = fmBuilding.Location,
				Estate = fmBuilding.Estate,
				Address = fmBuilding.Address
			};
		}

		private int masterId;

		private EntityId? bimBuildingBaseId;

		private string name;

		private string location;

		private string estate;

		private string address;

		private PluginWeb_Building bimBuilding;
	}
}
