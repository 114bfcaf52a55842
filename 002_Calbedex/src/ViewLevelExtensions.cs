/*
 * Copies level data between the Calbedex level model and two view level types, in both directions.
 * Each method returns null for a null input and otherwise builds a new object. It assigns name,
 * external id, elevation, and default drawing name and id field by field. A field added to one
 * type must be copied in all four methods to survive a round trip.
 */
using App.Cad.Api;
using Calbedex.Plugins.Core.RPC._DataContracts;

internal static class ViewLevelExtensions
{
    /// <summary>
    /// Overloaded on the source type; this one takes the RPC entity, the next takes the client
    /// type.
    /// </summary>
    public static CalbedexLevel ToModelLevel(this RPC_Entitites.ViewLevel a)
    {
        if (a == null)
            return null;

        var g = new CalbedexLevel();
        g.Name = a.Name;
        g.ExternalID = a.ExternalID;
        g.Elevation = a.Elevation;
        g.DefaultDrawingName = a.DefaultDrawingName;
        g.DefaultDrawingExternalID = a.DefaultDrawingExternalID;
        // UserType is the only field converted rather than assigned: AsDL toward the level model,
        // AsRPC or AsAPI toward the view level types.
        g.UserType = a.UserType.AsDL();

        return g;

    }

    public static CalbedexLevel ToModelLevel(this CadModelClient.ViewLevel a)
    {
        if (a == null)
            return null;

        var g = new CalbedexLevel();
        g.Name = a.Name;
        g.ExternalID = a.ExternalID;
        g.Elevation = a.Elevation;
        g.DefaultDrawingName = a.DefaultDrawingName;
        g.DefaultDrawingExternalID = a.DefaultDrawingExternalID;
        g.UserType = a.UserType.AsDL();

        return g;

    }

    public static RPC_Entitites.ViewLevel ToViewLevel(this CalbedexLevel a)
    {

        if (a == null)
            return null;

        var f = new RPC_Entitites.ViewLevel();
        f.Name = a.Name;
        f.ExternalID = a.ExternalID;
        f.Elevation = a.Elevation;
        f.DefaultDrawingName = a.DefaultDrawingName;
        f.DefaultDrawingExternalID = a.DefaultDrawingExternalID;

        f.UserType = a.UserType.AsRPC();
        return f;

    }

    /// <summary>
    /// Named differently from ToViewLevel because both take a CalbedexLevel and differ only in
    /// return type, which C# cannot overload on.
    /// </summary>
    public static CadModelClient.ViewLevel ToAltViewLevel(this CalbedexLevel a)
    {

        if (a == null)
            return null;

        var f = new CadModelClient.ViewLevel();
        f.Name = a.Name;
        f.ExternalID = a.ExternalID;
        f.Elevation = a.Elevation;
        f.DefaultDrawingName = a.DefaultDrawingName;
        f.DefaultDrawingExternalID = a.DefaultDrawingExternalID;

        f.UserType = a.UserType.AsAPI();
        return f;

    }
}
