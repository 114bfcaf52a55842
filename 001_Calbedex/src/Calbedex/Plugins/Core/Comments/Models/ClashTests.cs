/*
 * Pairs a clash test name with its Guid identifier.
 */
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    class ClashTests
    {
        public string name;
        public Guid GUID;
    }
}
