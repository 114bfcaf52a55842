/*
 * Holds a replaceable sequence of folder nodes, starting empty, and filters it down to those
 * reporting active.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginItemsData : Plugin_AbstractData
{

    private IEnumerable<FolderNode> _validFilesOverviewSubmission = new List<FolderNode>();


    public IEnumerable<FolderNode> GetItems() {
        return _validFilesOverviewSubmission;
    }

    public void SetItems(IEnumerable<FolderNode> value) {
        _validFilesOverviewSubmission = value;
    }

    public IEnumerable<FolderNode> GetActiveItems() {
        // Filtered lazily, so each enumeration re-checks IsActive against the current sequence.
        return GetItems().Where(item => item.IsActive());
    }
}
