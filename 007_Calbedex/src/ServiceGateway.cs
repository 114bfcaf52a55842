/*
 * Project repository that builds a caching API client for a given scheme, server and CAD program,
 * and keeps the entity id. ProjectPayload is the one type given a cache duration, five minutes.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal sealed partial class ServiceGateway : IProjectRepository
{
    private readonly IEntityMapper _mapper;
    private EntityId _entityId;

    public ServiceGateway(string scheme, string serverName, CadProgram cadProgram, EntityId entityId)
    {
        var cacheDurations = new Dictionary<Type, TimeSpan>
        {
            { typeof(ProjectPayload), TimeSpan.FromMinutes(5) },
        };
        _mapper = new CachedApiClient(
            scheme,
            serverName,
            ResourceStringLoader.LookupString(1372534106),
            CadProgramExtensions.ToCadSoftware(cadProgram),
            cacheDurations);
        _entityId = entityId;
    }

    internal static bool IsClientErrorResponse<TResponse>(Exception e)
        where TResponse : FileOperationResult
    {
        if (e is not HttpStatusException httpStatusException) return false;

        var statusCode = (int)httpStatusException.GetStatusCode();
        // Any 4xx status, such as 404 or 409, counts as a client error. A 500 or an exception that
        // is not an HttpStatusException returns false.
        return statusCode >= 400 && statusCode < 500;
    }
}
