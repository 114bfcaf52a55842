/*
 * Hands out the viewer, exporter, importer and user session, and a viewer chosen by CAD program
 * and version.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IProgramResolver
{
    IProjectDataGateway GetViewer();
    IProjectService GetExporter();
    IImportService GetImporter();
    IUserSession GetUserSession();
    IProjectDataGateway GetViewerFor(CadProgram program, string version);
}
