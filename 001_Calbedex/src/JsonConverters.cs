/*
 * Builds a new array holding HlReader then NullableHlParser on each call.
 */
using Newtonsoft.Json;

internal sealed class JsonConverters
{
    public static JsonConverter[] CreateConverters()
    {
        return new JsonConverter[]
        {
            new HlReader(),
            new NullableHlParser()
        };
    }
}
