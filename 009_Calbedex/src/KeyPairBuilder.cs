using System;
using System.Collections.Generic;

internal static class KeyPairBuilder
{
    public static IReadOnlyCollection<string>
        BuildKeyVariants(string propertyName, string propertyGuid)
    {
        List<string> parameters = new List<string>
        {
            propertyName ?? string.Empty,
            propertyGuid ?? string.Empty,
        };

        // Both orders of the guid/name pair are added, so a lookup matches whichever way the key
        // was stored. A null argument becomes empty here too.
        parameters.Add(propertyGuid + Environment.NewLine + propertyName);
        parameters.Add(propertyName + Environment.NewLine + propertyGuid);

        return parameters;
    }
}
