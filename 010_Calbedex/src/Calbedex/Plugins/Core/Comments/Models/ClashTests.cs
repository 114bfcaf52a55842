/*
 * Pairs a clash test name with its Guid, as returned in lists by IClashTestService.
 */
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashTests
    {
        public string Name;
        public Guid Guid;
    }
}
