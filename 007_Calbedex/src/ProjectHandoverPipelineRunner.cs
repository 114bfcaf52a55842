/*
 * Submits a file record to the service for a project, and matches plugin elements to stored file
 * records. FileUploadService fixes the project id and service client at construction, then fills
 * each upload request from its arguments plus that project id. PluginMatching first narrows the
 * records to those whose author value equals the element's Guid, then applies a name comparison to
 * choose a single record. It also resolves a settings entry by name and record size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed partial class FileUploadService : IRequestFactory
{
    private readonly ServiceClient _client;
    private readonly EntityId _projectId;

    public FileUploadService(string wsdlLocation, string defaultUrl, EntityId projectId)
    {
        // The client is created for Revit with an empty per-type timeout map.
        _client = new ServiceClient(wsdlLocation, defaultUrl, ResourceStringLoader.LookupString(1372534106),
            CadApplication.Revit, new Dictionary<Type, TimeSpan>());
        _projectId = projectId;
    }

    public ValidationResult2 SubmitFile(GuidIdentifier captureModelFileId, string nativeId, long disciplineId, string binarySlotGuid, string fileName, string checkSum)
    {
        var req = new FileUploadRequest
        {
            ProjectId = (long)_projectId,
            FileId = captureModelFileId.ToString(),
            NativeId = nativeId,
            FileName = fileName,
            DisciplineId = disciplineId,
            BinarySlotGuid = binarySlotGuid,
            CheckSum = checkSum
        };
        return Run<FileUploadRequest>(_client.SubmitFile, req);
    }

    private static bool IsApiFault(Exception e) => e is Errors.ApiException;

    private static bool IsAccessOrNotFoundFault(Exception e) => e is Errors.AccessFault || e is Errors.NotFoundFault;
}

internal static class PluginMatching
{
    public static ValidationOutcome<T> FindMatches<T>(Plugin_AbstractData element, IEnumerable<T> records)
        where T : FileRecord
    {
        if (element == null)
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372557109));
        if (string.IsNullOrWhiteSpace(element.Guid))
            throw new ArgumentException(ResourceStringLoader.LookupString(1372557090), ResourceStringLoader.LookupString(1372557060));
        if (records == null)
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372557041));

        // Candidates are records whose GetAuthor value equals the element's Guid, compared with
        // ordinal string equality.
        var guidMatches = records.Where(x => x.GetAuthor() == element.Guid).ToList();
        if (!guidMatches.Any())
            return new ValidationOutcome<T>(MappingKind.NoMatches);

        var strictMatches = guidMatches.Where(x => IsLooseMatch(element, x)).ToList();
        // Exactly one name match gives Success with that record; zero or several give Conflict
        // with a default result, for example three Guid matches of which two pass the name test.
        return strictMatches.Count == 1
            ? new ValidationOutcome<T>(MappingKind.Success, guidMatches, strictMatches, strictMatches[0])
            : new ValidationOutcome<T>(MappingKind.Conflict, guidMatches, strictMatches, default(T));
    }

    public static IProjectSettings ResolveByName(FileRecord record, string name, IEnumerable<IProjectSettings> settings)
    {
        if (record == null)
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372557054));
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException(ResourceStringLoader.LookupString(1372557090), ResourceStringLoader.LookupString(1372557035));
        if (settings == null)
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372557008));

        // Cast throws InvalidCastException once it reaches a settings item that is not a
        // BoxPropertyValue; the first item with the given name and an id equal to the record's
        // size wins.
        IProjectSettings match = settings.Cast<BoxPropertyValue>()
            .Where(x => x.GetName() == name)
            .FirstOrDefault(x => x.GetId() == record.GetSize());
        if (match == null)
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372557021) + record.GetPath() +
                                                ResourceStringLoader.LookupString(1372556966) + name +
                                                ResourceStringLoader.LookupString(1372556956));
        return match;
    }

    private static bool IsLooseMatch(Plugin_AbstractData e, FileRecord o)
    {
        // Extensions are stripped before sanitizing, so both names are reduced the same way before
        // they are compared.
        var eName = AppUtilities.StripKnownExtension(e.Name);
        var oName = AppUtilities.StripKnownExtension(o.GetPath());
        eName = AppUtilities.SanitizeFileName(eName);
        oName = AppUtilities.SanitizeFileName(oName);

        // Without a ProjectDetails description the test is plain equality of the two cleaned
        // names; with one, the record name may match any variant built from the element name and
        // the description.
        var details = e as ProjectDetails;
        if (details == null)
            return oName == eName;

        if (string.IsNullOrEmpty(details.Description))
            return oName == eName;

        var normalized = AppUtilities.SanitizeFileName(details.Description);
        return NameVariants.Build(eName, normalized).Contains(oName);
    }
}
