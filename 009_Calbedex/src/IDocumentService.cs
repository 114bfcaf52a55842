/// <summary>
/// The document service client that the HTTP factory makes (CreateSecondClient); the add-in calls
/// none of its endpoints.
/// </summary>
internal interface IDocumentService
{
}
