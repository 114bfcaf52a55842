using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping
{
    /// <summary>
    /// Custom stable IDs used for mapping categories
    /// </summary>
    internal enum CustomMappingPropertyId
    {
        /// <summary>
        /// The ids are negative and fixed. NameFormatN equals -(N + 2), for example NameFormat2 =
        /// -4.
        /// </summary>
        UserInput = -1,
        NameFormat0 = -2,
        NameFormat1 = -3,
        NameFormat2 = -4,
        NameFormat3 = -5

    }
}
