/*
 * Declares a factory that builds five service clients, each from an authentication method passed
 * per call, so one factory can serve several sign-in modes.
 */
using System.Threading;
using System.Threading.Tasks;

internal interface IClientFactory
{
    IIssuesClient CreateAccountClient(AuthMethod authMethod);

    ICommentsClient CreateProjectClient(AuthMethod authMethod);

    IRecordCollectionClient CreateRecordCollectionClient(AuthMethod authMethod);

    IFoldersClient CreateUserClient(AuthMethod authMethod);

    IRecordClient CreateRecordClient(AuthMethod authMethod);
}



