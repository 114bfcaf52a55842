using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

public interface IItemCollector
{
    List<IFileNode> GetItems();

    int CountItems(EntityId id);

    bool HasChanges();

    List<IProjectSettings> GetFields();
}
