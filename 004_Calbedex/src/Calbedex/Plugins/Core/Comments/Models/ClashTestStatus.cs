using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// The values are explicit, so they stay fixed even if the members are reordered.
    /// </summary>
    internal enum ClashTestStatus
    {

        New = 0,

        Old = 1,

        Partial = 2,

        Complete = 3,

    }
}
