using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

public interface IPluginPathInfo
{
    string GetDisplayName();
    string GetDirectoryPath();
    string GetFullPath();
    string GetExtension();
    bool GetIsReadOnly();
    bool GetExists();
    FileEntry2 GetChild(string name);
    FileEntry2 FindChild(string name);
    FileEntry2 CreateChild(string name);
    bool ContainsItem(string name);
    List<string> ListChildren(string pattern);
}
