using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

internal interface ITreeItem : IEntityReference, IDefaultSettings
{
    string GetDisplayText();

    bool IsVisible();

    bool IsSelectable();

    bool IsExpanded();
}
