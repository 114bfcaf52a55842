using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IFlagStore
{
    bool IsDirty();
    void SetDirty(bool value);
    bool IsLocked();
    void SetLocked(bool value);
    bool IsVisible();
    void SetVisible(bool value);
}
