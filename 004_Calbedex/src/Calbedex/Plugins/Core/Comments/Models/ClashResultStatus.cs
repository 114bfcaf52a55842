using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashResultStatus
    {

        New = 0,

        Active = 1,

        Reviewed = 2,

        Approved = 3,

        Resolved = 4,

    }
}
