using App.Assets.Columns;

internal static class ApplicationTypeConverters
{
	/// <summary>
	/// Unknown is mapped, not rejected; only values without an arm throw. A new member in either
	/// enum needs an arm here and in ToApplicationTypeEnum to keep round trips lossless.
	/// </summary>
	public static ApplicationKind ToAppType(this AppModels.ApplicationTypeEnum a)
	{
		return a switch
		{
			AppModels.ApplicationTypeEnum.Unknown => ApplicationKind.Unknown, 
			AppModels.ApplicationTypeEnum.CalbedexQA => ApplicationKind.CalbedexQa, 
			AppModels.ApplicationTypeEnum.CalbedexBV => ApplicationKind.CalbedexBv, 
			AppModels.ApplicationTypeEnum.CyvaNix => ApplicationKind.CyvaNix, 
			AppModels.ApplicationTypeEnum.CalbedexBP => ApplicationKind.CalbedexBp, 
			AppModels.ApplicationTypeEnum.CalbedexFreeBIM => ApplicationKind.CalbedexFreeBim, 
			AppModels.ApplicationTypeEnum.PureBIM => ApplicationKind.PureBim, 
			_ => throw new UnsupportedEnumValueException(a), 
		};
	}

	/// <summary>
	/// The view-site enum has no PureBIM member, so this direction cannot produce
	/// ApplicationKind.PureBim; any value without an arm, including a number cast outside the enum,
	/// throws UnsupportedEnumValueException.
	/// </summary>
	public static ApplicationKind ToAppType(this CadModelClient.ViewSiteApplicationTypeEnum a)
	{
		return a switch
		{
			CadModelClient.ViewSiteApplicationTypeEnum.Unknown => ApplicationKind.Unknown, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexQA => ApplicationKind.CalbedexQa, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBV => ApplicationKind.CalbedexBv, 
			CadModelClient.ViewSiteApplicationTypeEnum.CyvaNix => ApplicationKind.CyvaNix, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBP => ApplicationKind.CalbedexBp, 
			CadModelClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM => ApplicationKind.CalbedexFreeBim, 
			_ => throw new UnsupportedEnumValueException(a), 
		};
	}

	/// <summary>
	/// ApplicationKind.PureBim has no view-site counterpart and throws here, so only kinds from the
	/// app model can reach this and fail; check for PureBim before sending a kind to the site-view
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
			_ => throw new UnsupportedEnumValueException(a), 
		};
	}

	public static AppModels.ApplicationTypeEnum ToApplicationTypeEnum(this ApplicationKind a)
	{
		return a switch
		{
			ApplicationKind.Unknown => AppModels.ApplicationTypeEnum.Unknown, 
			ApplicationKind.CalbedexQa => AppModels.ApplicationTypeEnum.CalbedexQA, 
			ApplicationKind.CalbedexBv => AppModels.ApplicationTypeEnum.CalbedexBV, 
			ApplicationKind.CyvaNix => AppModels.ApplicationTypeEnum.CyvaNix, 
			ApplicationKind.CalbedexBp => AppModels.ApplicationTypeEnum.CalbedexBP, 
			ApplicationKind.CalbedexFreeBim => AppModels.ApplicationTypeEnum.CalbedexFreeBIM, 
			ApplicationKind.PureBim => AppModels.ApplicationTypeEnum.PureBIM, 
			_ => throw new UnsupportedEnumValueException(a), 
		};
	}
}
