/*
 * Declares a ThemedView validator holding a read-only list of file extensions.
 */
using System.Collections.Generic;

internal sealed class ItemValidator5 : ValidatorBase<ThemedView>
{
    private readonly List<string> CorrectFileExtensions;

    public ItemValidator5(bool isRequired)
    {
    }
}
