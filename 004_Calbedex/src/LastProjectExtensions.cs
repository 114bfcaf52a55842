/*
 * Converts user preferences into an EntryInfo holding the last project-open time and the latest
 * project id. Null preferences give null, and a missing id gives a null token.
 */
using System;

internal static class LastProjectExtensions
{
	internal static EntryInfo ToLastProjectSettings(this UserPreferences pluginUserSettingDto)
	{
		long? val = null;
		if (pluginUserSettingDto == null)
		{
			return null;
		}

		EntryInfo val2 = new EntryInfo();
		val2.SetSyncTime(pluginUserSettingDto.LastLogProjectOpen);
		EntryInfo val3 = val2;
		val = pluginUserSettingDto.LatestProjectID;
		val3.SetSyncToken(((!val.HasValue) ? null : new Nullable<EntityId>((EntityId)val.GetValueOrDefault())));
		return val2;
	}
}
