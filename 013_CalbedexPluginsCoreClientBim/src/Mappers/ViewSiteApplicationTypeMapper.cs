/*
 * Translates application types among three enums: the CadPluginsClient ApplicationTypeEnum, the
 * CADClient ViewSiteApplicationTypeEnum and the internal ViewSiteApplicationType. Each mapping is
 * an explicit switch over named members, so it does not rely on the numeric values of the enums
 * matching. Any value without a case throws UnknownEnumMappingException. The CadPluginsClient pair
 * of mappings covers seven members, PureBim included, while the CADClient pair covers six. PureBim
 * can therefore pass to and from the commit-flow enum but not to or from the CADClient enum.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Mappers
{
	#region using


	using GeneratedClients.CadPluginsClient;

	using Models;

	using Shared.Exceptions;

	#endregion

	internal static class ViewSiteApplicationTypeMapper
	{
        /// <summary>
        /// Covers all seven members including PureBIM; an integer cast to the enum that matches no
        /// member falls to default.
        /// </summary>
        public static ViewSiteApplicationType MapToInternal(this ApplicationTypeEnum viewSiteApplicationType)
        {
            switch (viewSiteApplicationType)
            {
                case ApplicationTypeEnum.Unknown:
                    return ViewSiteApplicationType.Unknown;

                case ApplicationTypeEnum.CalbedexQA:
                    return ViewSiteApplicationType.CalbedexQa;

                case ApplicationTypeEnum.CalbedexBV:
                    return ViewSiteApplicationType.CalbedexBv;

                case ApplicationTypeEnum.CyvaNix:
                    return ViewSiteApplicationType.CyvaNix;

                case ApplicationTypeEnum.CalbedexBP:
                    return ViewSiteApplicationType.CalbedexBp;

                case ApplicationTypeEnum.CalbedexFreeBIM:
                    return ViewSiteApplicationType.CalbedexFreeBim;

                case ApplicationTypeEnum.PureBIM:
                    return ViewSiteApplicationType.PureBim;

                // Reached by any value outside the seven cases, such as an undefined number cast
                // to ApplicationTypeEnum.
                default:
                    throw new UnknownEnumMappingException(viewSiteApplicationType);
            }
        }

        /// <summary>
        /// This overload has no PureBIM case, so any value outside these six members throws.
        /// </summary>
        public static ViewSiteApplicationType MapToInternal(this GeneratedClients.CADClient.ViewSiteApplicationTypeEnum viewSiteApplicationType)
        {
            switch (viewSiteApplicationType)
            {
                case GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.Unknown:
                    return ViewSiteApplicationType.Unknown;

                case GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexQA:
                    return ViewSiteApplicationType.CalbedexQa;

                case GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexBV:
                    return ViewSiteApplicationType.CalbedexBv;

                case GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CyvaNix:
                    return ViewSiteApplicationType.CyvaNix;

                case GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexBP:
                    return ViewSiteApplicationType.CalbedexBp;

                case GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM:
                    return ViewSiteApplicationType.CalbedexFreeBim;

                default:
                    throw new UnknownEnumMappingException(viewSiteApplicationType);
            }
        }

	    /// <summary>
	    /// ViewSiteApplicationType.PureBim has no case here, so mapping it throws
	    /// UnknownEnumMappingException instead of producing a CADClient value.
	    /// </summary>
	    public static GeneratedClients.CADClient.ViewSiteApplicationTypeEnum MapToBimEntry(this ViewSiteApplicationType viewSiteApplicationType)
	    {
			switch (viewSiteApplicationType)
            {
                case ViewSiteApplicationType.Unknown:
                    return GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.Unknown;

                case ViewSiteApplicationType.CalbedexQa:
                    return GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexQA;

                case ViewSiteApplicationType.CalbedexBv:
                    return GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexBV;

                case ViewSiteApplicationType.CyvaNix:
                    return GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CyvaNix;

                case ViewSiteApplicationType.CalbedexBp:
                    return GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexBP;

                case ViewSiteApplicationType.CalbedexFreeBim:
                    return GeneratedClients.CADClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM;

                default:
                    throw new UnknownEnumMappingException(viewSiteApplicationType);
            }
		}

	    /// <summary>
	    /// Exact inverse of the ApplicationTypeEnum MapToInternal overload, so a round trip returns
	    /// the starting value for all seven members, PureBim included.
	    /// </summary>
	    public static ApplicationTypeEnum MapToCommitFlow(this ViewSiteApplicationType viewSiteApplicationType)
	    {
			switch (viewSiteApplicationType)
            {
                case ViewSiteApplicationType.Unknown:
                    return ApplicationTypeEnum.Unknown;

                case ViewSiteApplicationType.CalbedexQa:
                    return ApplicationTypeEnum.CalbedexQA;

                case ViewSiteApplicationType.CalbedexBv:
                    return ApplicationTypeEnum.CalbedexBV;

                case ViewSiteApplicationType.CyvaNix:
                    return ApplicationTypeEnum.CyvaNix;

                case ViewSiteApplicationType.CalbedexBp:
                    return ApplicationTypeEnum.CalbedexBP;

                case ViewSiteApplicationType.CalbedexFreeBim:
                    return ApplicationTypeEnum.CalbedexFreeBIM;

				case ViewSiteApplicationType.PureBim:
                    return ApplicationTypeEnum.PureBIM;

                default:
                    throw new UnknownEnumMappingException(viewSiteApplicationType);
            }
		}
	}
}
