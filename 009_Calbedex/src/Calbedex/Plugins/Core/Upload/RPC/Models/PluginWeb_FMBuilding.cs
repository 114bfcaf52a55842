/*
 * Holds building fields as get/set properties. The From factory copies them from an
 * FmBuildingInfo. The linked PluginWeb_Building is not filled by From, so BimBuilding stays null
 * until a caller assigns it.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FMBuilding
{
    private int masterId;
    private Identifier2? bimBuildingBaseId;
    private string? name;
    private string? location;
    private string? estate;
    private string? address;
    private PluginWeb_Building? bimBuilding;

    public int MasterId
    {
        get { return this.masterId; }
        set { this.masterId = value; }
    }

    public Identifier2? BimBuildingBaseId
    {
        get { return this.bimBuildingBaseId; }
        set { this.bimBuildingBaseId = value; }
    }

    public string? Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string? Location
    {
        get { return this.location; }
        set { this.location = value; }
    }

    public string? Estate
    {
        get { return this.estate; }
        set { this.estate = value; }
    }

    public string? Address
    {
        get { return this.address; }
        set { this.address = value; }
    }

    public PluginWeb_Building? BimBuilding
    {
        get { return this.bimBuilding; }
        set { this.bimBuilding = value; }
    }

    /// <summary>
    /// Copies scalar fields one to one; this method never sets BimBuilding.
    /// </summary>
    public static PluginWeb_FMBuilding From(Calbedex.Plugins.Core.RPC.FmBuildingInfo fmBuilding)
    {
        var fmBuildingModel = new PluginWeb_FMBuilding();
        fmBuildingModel.MasterId = fmBuilding.MasterId;
        // GetValueOrDefault turns a missing source id into the underlying type's default before
        // the cast. As a result, the result's BimBuildingBaseId is non-null after From even when
        // the source had no id.
        fmBuildingModel.BimBuildingBaseId = (Identifier2)fmBuilding.BimBuildingBaseId.GetValueOrDefault();
        fmBuildingModel.Name = fmBuilding.Name;
        fmBuildingModel.Location = fmBuilding.Location;
        fmBuildingModel.Estate = fmBuilding.Estate;
        fmBuildingModel.Address = fmBuilding.Address;
        return fmBuildingModel;
    }
}
