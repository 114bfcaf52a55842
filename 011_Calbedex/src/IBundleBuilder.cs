/*
 * Builds a bundle from a list of items and an index from a list of long ids.
 */
using System.Collections.Generic;

internal interface IBundleBuilder
{
    ccv BuildBundle(List<aih> p0);

    aip BuildIndex(List<long> p0);
}
