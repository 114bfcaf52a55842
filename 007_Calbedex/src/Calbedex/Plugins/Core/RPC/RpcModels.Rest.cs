using System;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public enum Environment
    {
        /// <summary>
        /// None is 0 and is the default value of an unset environment.
        /// </summary>
        None, Prod, Dev, Local, LocalDev, LocalProd, DevSds, Stage, Regression, Hotfix
    }

}
