/*
 * Converts application kinds between the app's ApplicationKind and two client enums, one from the
 * BIM API client and one from the CAD model view-site client. Each method is a switch expression
 * with one arm per named member, and anything unmatched throws UnknownEnumMappingException.
 * PureBIM on the BIM side pairs with BraroBex, while the view-site enum has no such member, so BIM
 * conversions cover seven kinds and view-site ones six. No state is shared, so calls can come in
 * any order.
 */
using App.Assets.Columns;

internal static class ApplicationTypeConverters
{
	/// <summary>
	/// Unknown has its own arm and maps to ApplicationKind.Unknown, so only values that match no
	/// listed member fall through to the throwing discard.
	/// </summary>
	public static ApplicationKind ToAppType(this BimApiClient.ApplicationTypeEnum a)
	{
		// PureBIM is the one member whose name changes across the mapping: it becomes BraroBex,
		// while the other arms differ only in letter case.
		return a switch
		{
			BimApiClient.ApplicationTypeEnum.Unknown => ApplicationKind.Unknown, 
			BimApiClient.ApplicationTypeEnum.CalbedexQA => ApplicationKind.CalbedexQa, 
			BimApiClient.ApplicationTypeEnum.CalbedexBV => ApplicationKind.CalbedexBv, 
			BimApiClient.ApplicationTypeEnum.CyvaNix => ApplicationKind.CyvaNix, 
			BimApiClient.ApplicationTypeEnum.CalbedexBP => ApplicationKind.CalbedexBp, 
			BimApiClient.ApplicationTypeEnum.CalbedexFreeBIM => ApplicationKind.CalbedexFreeBim, 
			BimApiClient.ApplicationTypeEnum.PureBIM => ApplicationKind.BraroBex, 
			_ => throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a), 
		};
	}

	/// <summary>
	/// The view-site enum has no PureBIM member, so this direction cannot produce
	/// ApplicationKind.BraroBex; any value without an arm, including a number cast outside the enum,
	/// throws UnknownEnumMappingException.
	/// </summary>
	public static ApplicationKind ToAppType(this CadModelClient.ViewSiteApplicationTypeEnum a)
	{
		// Round trip: ToViewSiteType(ToAppType(v)) returns v for each of the six view-site
		// members, for example CalbedexBV becomes CalbedexBv and then CalbedexBV again.
		return a switch
		{
			CadModelClient.ViewSiteApplicationTypeEnum.Unknown => ApplicationKind.Unknown, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexQA => ApplicationKind.CalbedexQa, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBV => ApplicationKind.CalbedexBv, 
			CadModelClient.ViewSiteApplicationTypeEnum.CyvaNix => ApplicationKind.CyvaNix, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBP => ApplicationKind.CalbedexBp, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM => ApplicationKind.CalbedexFreeBim, 
			_ => throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a), 
		};
	}

	/// <summary>
	/// ApplicationKind.BraroBex has no view-site counterpart and throws here, so only kinds from the
	/// app model can reach this and fail; check for BraroBex before sending a kind to the site-view
	/// client.
	/// </summary>
	public static CadModelClient.ViewSiteApplicationTypeEnum ToViewSiteType(this ApplicationKind a)
	{
		return a switch
		{
			ApplicationKind.Unknown => CadModelClient.ViewSiteApplicationTypeEnum.Unknown, 
			ApplicationKind.CalbedexQa => CadModelClient.ViewSiteApplicationTypeEnum.CalbedexQA, 
			ApplicationKind.CalbedexBv => CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBV, 
			ApplicationKind.CyvaNix => CadModelClient.ViewSiteApplicationTypeEnum.CyvaNix, 
			ApplicationKind.CalbedexBp => CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBP, 
			ApplicationKind.CalbedexFreeBim => CadModelClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM, 
			_ => throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a), 
		};
	}

	/// <summary>
	/// Inverse of the BIM-client ToAppType: for each of the seven kinds named here,
	/// ToAppType(ToApplicationTypeEnum(k)) returns k, for example BraroBex goes to PureBIM and back
	/// to BraroBex.
	/// </summary>
	public static BimApiClient.ApplicationTypeEnum ToApplicationTypeEnum(this ApplicationKind a)
	{
		// An ApplicationKind member with no arm here falls to the discard and throws.
		return a switch
		{
			ApplicationKind.Unknown => BimApiClient.ApplicationTypeEnum.Unknown, 
			ApplicationKind.CalbedexQa => BimApiClient.ApplicationTypeEnum.CalbedexQA, 
			ApplicationKind.CalbedexBv => BimApiClient.ApplicationTypeEnum.CalbedexBV, 
			ApplicationKind.CyvaNix => BimApiClient.ApplicationTypeEnum.CyvaNix, 
			ApplicationKind.CalbedexBp => BimApiClient.ApplicationTypeEnum.CalbedexBP, 
			ApplicationKind.CalbedexFreeBim => BimApiClient.ApplicationTypeEnum.CalbedexFreeBIM, 
			ApplicationKind.BraroBex => BimApiClient.ApplicationTypeEnum.PureBIM, 
			_ => throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a), 
		};
	}
}
