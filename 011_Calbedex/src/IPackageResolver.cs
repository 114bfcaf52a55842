/*
 * Resolves a single package result from one input and a list.
 */
using System.Collections.Generic;

internal interface IPackageResolver
{
    bj ResolvePackage(ub p0, List<bsv> p1);
}
