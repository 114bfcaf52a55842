/*
 * Returns a new beo built from the replacer and export options, ignoring requestStates and count.
 */
using System.Collections.Generic;

internal sealed class ProjectSessionFactory : IPackageBuilder
{
    public dn CreateSession(TokenReplacer replacer, List<SheetExportOptions> exportOptions, List<RequestState> requestStates, int count)
    {
        return new beo(replacer, exportOptions);
    }
}
