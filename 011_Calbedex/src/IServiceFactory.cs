/// <summary>
/// Creates auth, project, token, file and folder clients, each for a chosen AuthScheme.
/// </summary>
internal interface IServiceFactory
{
    bzt CreateAuthService(AuthScheme p0);

    IProjectClient CreateProjectClient(AuthScheme p0);

    bjj CreateTokenService(AuthScheme p0);

    bfs CreateFileService(AuthScheme p0);

    bsq CreateFolderService(AuthScheme p0);
}
