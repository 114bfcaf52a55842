using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using KeyValueStringString = Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString;

public interface IFileInfo : IHasSiteUserId
{
    string GetFileName();
    DateTime? GetModifiedDate();
    KeyValueStringString GetKeyValue();
}
