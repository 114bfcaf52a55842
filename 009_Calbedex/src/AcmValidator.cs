using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds a validator for <see cref="UploadItem"/> objects
/// </summary>
internal sealed class AcmValidator : ValidatorBase<UploadItem>
{
    /// <summary>
    /// Checks whether the single application code is one of the supported ones.
    /// </summary>
    private static bool IsSupportedApplication(List<ApplicationCode> codes)
    {
        List<ApplicationCode> supported = new List<ApplicationCode>() { ApplicationCode.Box, ApplicationCode.Field, ApplicationCode.Facility };
        // SingleOrDefault throws when the list holds more than one code; an empty list yields the
        // default, which is then rejected.
        ApplicationCode code = codes.SingleOrDefault();
        // The default enum value is never accepted even if it were in the supported list.
        return code != default(ApplicationCode) && supported.Contains(code);
    }

    /// <summary>
    /// Checks whether the feature is part of the given features.
    /// </summary>
    private static bool HasFeature(PluginFeature feature, List<PluginFeature> features)
    {
        // Throws if features is null.
        return features.Contains(feature);
    }
}
