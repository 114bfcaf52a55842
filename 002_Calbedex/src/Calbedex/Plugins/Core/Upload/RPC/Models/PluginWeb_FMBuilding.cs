/*
 * Holds a facility building's master id, optional BIM building base id, name, location, estate,
 * address and linked BIM building as plain get/set properties. From copies these values from an
 * FmBuildingInfo. It never sets BIMBuilding, so that stays null until it is assigned.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FMBuilding
{
	private int masterId;

	/// <summary>
	/// Nullable, but From always stores a value here.
	/// </summary>
	private int? bimBuildingBaseId;

	private string name;

	private string location;

	private string estate;

	private string address;

	private PluginWeb_Building bimBuilding;

	public int MasterId
	{
		get
		{
			return masterId;
		}
		set
		{
			masterId = value;
		}
	}

	public int? BimBuildingBaseId
	{
		get
		{
			return bimBuildingBaseId;
		}
		set
		{
			bimBuildingBaseId = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	public string Estate
	{
		get
		{
			return estate;
		}
		set
		{
			estate = value;
		}
	}

	public string Address
	{
		get
		{
			return address;
		}
		set
		{
			address = value;
		}
	}

	public PluginWeb_Building BIMBuilding
	{
		get
		{
			return bimBuilding;
		}
		set
		{
			bimBuilding = value;
		}
	}

	public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding)
	{
		// GetValueOrDefault turns a missing base id into 0. A building with no base id comes out
		// as BimBuildingBaseId == 0, not null.
		return new PluginWeb_FMBuilding
		{
			MasterId = fmBuilding.MasterId,
			BimBuildingBaseId = fmBuilding.BimBuildingBaseId.GetValueOrDefault(),
			Name = fmBuilding.Name,
			Location = fmBuilding.Location,
			Estate = fmBuilding.Estate,
			Address = fmBuilding.Address
		};
	}
}
