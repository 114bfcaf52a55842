using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface INamedGuidItem
{
    string Name { get; }

    /// <summary>
    /// Guid is a string, so comparisons use string equality, which by default is ordinal and
    /// case-sensitive.
    /// </summary>
    string Guid { get; }
}
