/*
 * Connection details on top of an id source: name, asset kinds, field kind, a required flag and
 * key-value string properties.
 */
using System.Collections.Generic;

public interface IConnectionInfo : IInfoSource
{
    string GetName();

    List<FileAssetKind> GetItems();

    FieldKind GetKind();

    bool IsRequired();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString> GetProperties();
}
