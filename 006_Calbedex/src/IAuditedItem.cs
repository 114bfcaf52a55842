using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IAuditedItem : IIdentifiable
{
    string GetTitle();
    DateTime? GetUpdatedAt();
    KeyValueStringString GetMetadata();
}
