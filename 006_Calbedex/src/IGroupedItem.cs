using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;

/// <summary>
/// Parent and owner keys are nullable, so a grouped item may sit at the top level or have no owner.
/// </summary>
public interface IGroupedItem
{
    EntityId? GetParentKey();
    void SetParentKey(EntityId? parentKey);
    List<IAuditedItem> GetMembers();
    string GetLabel();
    EntityId? GetOwnerKey();
    string GetDescription();
}
