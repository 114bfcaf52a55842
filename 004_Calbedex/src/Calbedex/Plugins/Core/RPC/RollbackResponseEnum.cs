using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Used to parse the response from a Commit Rollback
    /// </summary>
    public enum RollbackResponseEnum
    {
        /// <summary>
        /// UnknownError is 0, so a response that sets no value parses as an unknown error.
        /// </summary>
        UnknownError,
        CommitInProgress,
        UploadAlreadyCommitted,
        RollbackSuccessful,
    }
}
