/*
 * Gives subclasses access to the first two slots of a protected char array, and maps a
 * ProjectUploadSettings onto a BuildOptions returned as IToggleSettings by copying the ID, two
 * extension lists and three flags field by field.
 */
using System.Linq;

internal abstract class CharBuffer
{
    protected char[] chars;

    /// <summary>
    /// Slots 0 and 1 are used without a length check, so chars must hold at least two entries
    /// first.
    /// </summary>
    public char GetFirst() => this.chars[0];

    public void SetFirst(char value) => this.chars[0] = value;

    public char GetSecond() => this.chars[1];

    public void SetSecond(char value) => this.chars[1] = value;
}

internal static class UploadSettingsExtensions
{
    internal static IToggleSettings ToUploadSettings(this ProjectUploadSettings settings)
    {
        if (settings == null)
        {
            return null;
        }

        BuildOptions buildOptions = new BuildOptions();
        buildOptions.SetTarget((EntityId)settings.ProjectID);
        buildOptions.SetTags(settings.AllowedDrawingExtension.ToList());
        buildOptions.SetAliases(settings.AllowedModelExtension.ToList());
        buildOptions.SetIsLocked(settings.BoxUploadRequired);
        buildOptions.SetIsEnabled(settings.HasBoxPage);
        buildOptions.SetIsVisible(settings.UploadAllHiddden);
        return buildOptions;
    }
}
