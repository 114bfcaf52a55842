/// <summary>
/// Converts level user types between the RPC enum and the client model enum as a pair of extension
/// methods. Each of the eight named members maps to the member of the same name on the other side,
/// so a round trip through both methods returns the starting value for those members. Any other
/// value, such as an integer cast to the enum that matches no listed member, falls to the default
/// branch and becomes Unknown in either direction. A member added to one enum has to be added to
/// both switches, or it maps to Unknown.
/// </summary>
internal static class LevelTypeMapping
{
	public static Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType ToLevelType(this Calbedex.Plugins.Core.RPC.LevelUserTypeEnum type)
	{
		switch (type)
		{
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Invalid:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Invalid;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Unknown:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Unknown;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Normal:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Normal;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.InsertedStorey:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.InsertedStorey;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.TopStorey:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.TopStorey;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Mezzanin:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Mezzanin;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.CrawlSpace:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.CrawlSpace;
			case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Parterre:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Parterre;
			default:
				return Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Unknown;
		}
	}

	public static Calbedex.Plugins.Core.RPC.LevelUserTypeEnum ToLevelUserType(this Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType type)
	{
		switch (type)
		{
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Invalid:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Invalid;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Unknown:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Unknown;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Normal:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Normal;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.InsertedStorey:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.InsertedStorey;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.TopStorey:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.TopStorey;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Mezzanin:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Mezzanin;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.CrawlSpace:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.CrawlSpace;
			case Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Parterre:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Parterre;
			default:
				return Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Unknown;
		}
	}
}
