/*
 * Describes one mappable file source: its display name, file items, value kind, mapped state and
 * key-value pairs, with identity from IIdentifiable.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IFileMappingContext : IIdentifiable
{
    string GetDisplayName();
    List<ViewKind> GetFileItems();
    PropertyValueKind GetSourceType();
    bool IsMapped();
    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString> GetKeyValues();
}



























