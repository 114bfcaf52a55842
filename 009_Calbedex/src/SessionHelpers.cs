/*
 * Connects the localizer to the file logger and starts it, and converts between the two key–value
 * pair types, keeping null as null.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class SessionHelpers
{
	public static void InitializeSession(string languageCode, Identifier2 identifier, IProjectDataSource dataSource, bool useFallback)
	{
		Localizer.SetErrorHandler((string message, Exception ex) => FileLogger.Error(message, ex));
		Localizer.SetLogHandler((string message) => FileLogger.Info(message, null));
		// The callback reads the current user from the data source on each call and returns that
		// user's source and output paths as a name–value pair.
		Localizer.Initialize(languageCode, string.Empty, "messages", (string key, string context) =>
		{
			ConversionOptions options = dataSource.GetCurrentUser();
			return new KeyValueStringString(options.GetSourcePath(), options.GetOutputPath()).ToAppModel();
		}, useFallback);
	}

	public static NameValuePair2 ToAppModel(this KeyValueStringString pair)
	{
		if (pair == null)
		{
			return null;
		}
		NameValuePair2 result = new NameValuePair2();
		result.Name = pair.Key;
		result.Value = pair.Value;
		return result;
	}

	public static KeyValueStringString ToKeyValue(this NameValuePair2 pair)
	{
		if (pair == null)
		{
			return null;
		}
		return new KeyValueStringString(pair.Name, pair.Value);
	}
}
