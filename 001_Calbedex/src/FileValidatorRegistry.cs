/*
 * Builds string keys for plugin files by joining the file's native GUID, a resolved separator and
 * a suffix name taken from ErrorCatalog. It also registers a BoxCadFileValidator on a polymorphic
 * validator for the BoxCADFile subtype.
 */
using FluentValidation.Validators;
using Calbedex.Plugins.Core.RPC;

internal sealed class FileValidatorRegistry : ValidatorBase<PluginFileBase>
{
    /// <summary>
    /// Uses FileSuffix, while the two builders below both end in ImageSuffix.
    /// </summary>
    internal static string BuildFileKey(PluginFileBase file)
        => file.GetNativeFileGuid() + StringResolver.Resolve(539593378) + ErrorCatalog.FileSuffix.GetName();

    internal static string BuildThumbnailKey(PluginFileBase file)
        => file.GetNativeFileGuid() + StringResolver.Resolve(539593378) + ErrorCatalog.ImageSuffix.GetName();

    internal static string BuildPreviewKey(PluginFileBase file)
        => file.GetNativeFileGuid() + StringResolver.Resolve(539593378) + ErrorCatalog.ImageSuffix.GetName();

    /// <summary>
    /// Registers the BoxCADFile-specific validator on the caller's polymorphic validator.
    /// </summary>
    internal static void AddBoxCadFileRule(PolymorphicValidator<PluginFileBase, BoxCADFile> validator)
    {
        validator.Add<BoxCADFile>(new BoxCadFileValidator());
    }
}
