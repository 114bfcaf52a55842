internal static class LevelTypeMapping
{
	/// <summary>
	/// Both mappings are one-to-one for the named kinds; any other value falls back to Unknown.
	/// </summary>
	public static Layer2 ToLevelType(this ViewModels.LevelUserTypeEnum type)
	{
		switch (type)
		{
			case ViewModels.LevelUserTypeEnum.Invalid:
				return Layer2.Invalid;
			case ViewModels.LevelUserTypeEnum.Unknown:
				return Layer2.Unknown;
			case ViewModels.LevelUserTypeEnum.Normal:
				return Layer2.Normal;
			case ViewModels.LevelUserTypeEnum.InsertedStorey:
				return Layer2.InsertedStorey;
			case ViewModels.LevelUserTypeEnum.TopStorey:
				return Layer2.TopStorey;
			case ViewModels.LevelUserTypeEnum.Mezzanin:
				return Layer2.Mezzanin;
			case ViewModels.LevelUserTypeEnum.CrawlSpace:
				return Layer2.CrawlSpace;
			case ViewModels.LevelUserTypeEnum.Parterre:
				return Layer2.Parterre;
			default:
				return Layer2.Unknown;
		}
	}

	public static ViewModels.LevelUserTypeEnum ToLevelUserType(this Layer2 type)
	{
		switch (type)
		{
			case Layer2.Invalid:
				return ViewModels.LevelUserTypeEnum.Invalid;
			case Layer2.Unknown:
				return ViewModels.LevelUserTypeEnum.Unknown;
			case Layer2.Normal:
				return ViewModels.LevelUserTypeEnum.Normal;
			case Layer2.InsertedStorey:
				return ViewModels.LevelUserTypeEnum.InsertedStorey;
			case Layer2.TopStorey:
				return ViewModels.LevelUserTypeEnum.TopStorey;
			case Layer2.Mezzanin:
				return ViewModels.LevelUserTypeEnum.Mezzanin;
			case Layer2.CrawlSpace:
				return ViewModels.LevelUserTypeEnum.CrawlSpace;
			case Layer2.Parterre:
				return ViewModels.LevelUserTypeEnum.Parterre;
			default:
				return ViewModels.LevelUserTypeEnum.Unknown;
		}
	}
}
