using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashTestType
    {

        Hard = 0,

        HardConservative = 1,

        Clearance = 2,

        Duplicate = 3,

        Custom = 4,

    }
}
