/*
 * Connects the Localizer to the file logger and initializes it so that text lookups come from an
 * XmlValueValidator; also converts between KeyValueStringString and LabelPair in both directions.
 */
using Calbedex.Plugins.Core.RPC;

internal static class UpdateRunner
{
    public static void ExecuteWithLogging(string language, XmlValueValidator validator, bool enabled)
    {
        Localizer.SetErrorHandler((message, exception) => FileLogger.Error(message, exception));
        Localizer.SetMessageHandler(message => FileLogger.Info(message, null));
        // The section argument is ignored and only the key goes to the validator; a null pair from
        // the validator becomes a null LabelPair.
        Localizer.Initialize(language, string.Empty, StringResolver.Resolve(539580572), (section, key) => validator.GetKeyValue(key).ToPair(), enabled);
    }

    /// <summary>
    /// Both converters return null for null input.
    /// </summary>
    public static LabelPair ToPair(this KeyValueStringString pair)
    {
        if (pair != null)
        {
            LabelPair result = new LabelPair();
            result.Label = pair.Key;
            result.Value = pair.Value;
            return result;
        }
        return null;
    }

    public static KeyValueStringString ToKeyValue(this LabelPair pair)
    {
        if (pair == null)
        {
            return null;
        }
        KeyValueStringString result = new KeyValueStringString();
        result.Key = pair.Label;
        result.Value = pair.Value;
        return result;
    }
}
