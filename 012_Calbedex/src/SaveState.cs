/// <summary>
/// Save states; the zero default is ReadyForUpload, not NotSaved.
/// </summary>
public enum SaveState
{
    ReadyForUpload = 0,
    UnsavedChanges = 1,
    NotSaved = 2
}
