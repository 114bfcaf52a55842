/*
 * Holds one clash test's results as plain public fields: name, tolerance, total clashes, type,
 * status and last run time. The namespace blocks after it are empty.
 */
using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashTestModel 
    {
        public string TestName;
        public double Tolerance;
        public int TotalClashes;
        public ClashTestType TestType;
        public ClashTestStatus TestStatus;
        public DateTime LastTimeTestRan;
    }







}

namespace Calbedex.Plugins.Core.RPC
{

}

namespace Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping
{
}

namespace Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping
{
}

namespace Calbedex.Plugins.Core.RPC
{











}
