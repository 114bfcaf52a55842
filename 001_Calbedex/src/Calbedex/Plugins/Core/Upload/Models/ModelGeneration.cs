/*
 * Bit flags for model generation; None is 0 and UnScaledViews is 1, so further members need
 * distinct powers of two to combine.
 */
using System;

namespace Calbedex.Plugins.Core.Upload.Models
{
    [Flags]
    public enum ModelGeneration
    {
        None = 0,
        UnScaledViews = 1
    }
}
