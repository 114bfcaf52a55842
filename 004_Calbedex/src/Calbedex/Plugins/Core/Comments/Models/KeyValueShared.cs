using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class KeyValueShared {
        public string Key;

        public string Value;
    }
}
