using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashTests {
        public string Name;

        public Guid Guid;
    }
}
