/*
 * Names the processing states of a package; zero is InvalidValue, so an unset field reads as
 * invalid.
 */
namespace App.Assets.Columns
{
    public enum PackageProcessingStatus
    {
        InvalidValue = 0,
        Empty = 1,
        ProcessingModels = 2,
        ProcessingPreview = 3,
        AwaitingAcceptance = 4,
        ProcessingFull = 5,
        Failed = 6,
        Ready = 7
    }
}
