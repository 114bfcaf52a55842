/*
 * Converts version-check responses from two contract types into an ExportFlags record and back.
 * Both inbound overloads map VersionValid to the enabled flag, NewVersionAvailable to the visible
 * flag and ExtraInformation to the label, and the two outbound methods apply the reverse pairing.
 * Each method returns null for a null input.
 */
using App.Assets.Columns;

internal static class VersionInfoMapper
{

	public static ExportFlags ToVersionRecord(this Calbedex.Plugins.Core.RPC.ResponseVersionInfo a)
	{
	
        if (a == null)
          return null;
	
        var ret = new ExportFlags();
	
        ret.SetIsEnabled(a.VersionValid);

        ret.SetIsVisible(a.NewVersionAvailable);

        ret.SetLabel(a.ExtraInformation);
	
        return ret;
	
	}


	/// <summary>
	/// Same pairing as the overload above, for the CadModelClient contract.
	/// </summary>
	public static ExportFlags ToVersionRecord(this CadModelClient.ResponseVersionInfo a)
	{
	
        if (a == null)
          return null;
	
        var ret = new ExportFlags();
	
        ret.SetIsEnabled(a.VersionValid);

        ret.SetIsVisible(a.NewVersionAvailable);

        ret.SetLabel(a.ExtraInformation);
	
        return ret;
	
	}


	public static Calbedex.Plugins.Core.RPC.ResponseVersionInfo ToResponseVersionInfo(this ExportFlags a)
	{
	
        if (a == null)
          return null;
	
        var ret = new Calbedex.Plugins.Core.RPC.ResponseVersionInfo();
	
        ret.VersionValid = a.GetIsEnabled();

        ret.NewVersionAvailable = a.GetIsVisible();

        ret.ExtraInformation = a.GetLabel();
	
        return ret;
	
	}


	/// <summary>
	/// Named differently from ToResponseVersionInfo because both take ExportFlags and would differ
	/// only in return type, which C# cannot overload on.
	/// </summary>
	public static CadModelClient.ResponseVersionInfo ToExternalVersionInfo(this ExportFlags a)
	{
	
        if (a == null)
          return null;
	
        var ret = new CadModelClient.ResponseVersionInfo();
	
        ret.VersionValid = a.GetIsEnabled();

        ret.NewVersionAvailable = a.GetIsVisible();

        ret.ExtraInformation = a.GetLabel();
	
        return ret;
	
	}


}
