/*
 * Rollback outcomes; UnknownError is zero, so an unset result reads as an error.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum RollbackResponseEnum
    {
        UnknownError = 0,
        CommitInProgress = 1,
        UploadAlreadyCommitted = 2,
        RollbackSuccessful = 3
    }
}
