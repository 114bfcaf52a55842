using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// These numbers are sent over the wire, so keep them unchanged.
    /// </summary>
    public enum ProductTypeEnum
    {
        /// <summary>
        /// Calbedex BUILD 
        /// </summary>
        CalbedexBuild = 0,
        /// <summary>
        /// Calbedex FM 
        /// </summary>
        CyvaNix = 1,
        /// <summary>
        /// Calbedex APARTMENT 
        /// </summary>
        CalbedexApartment = 2,
    }
}
