/*
 * Creates each kind of API client for a given authentication method, so callers can choose the
 * authentication per client.
 */
using System;
using System.Collections.Generic;

internal interface IClientFactory
{
    IModelClient CreateModelClient(AuthMethod authMethod);
    IAssetApiClient CreateViewClient(AuthMethod authMethod);
    IItemClient CreateItemClient(AuthMethod authMethod);
    IServerApiClient CreateLinkClient(AuthMethod authMethod);
    IAssetClient CreateAssetClient(AuthMethod authMethod);
}








