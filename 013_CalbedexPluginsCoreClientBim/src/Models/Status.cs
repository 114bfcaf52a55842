/*
 * Status values with explicit numbers; zero is InvalidValue, and 1 to 7 run from Empty through
 * processing stages to Failed and Ready.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum Status
    {
        InvalidValue = 0,
        Empty = 1,
        ProcessingModels = 2,
        ProcessingPreview = 3,
        AwaitingAcceptance = 4,
        ProcessingFull = 5,
        Failed = 6,
        Ready = 7,
    }
}
