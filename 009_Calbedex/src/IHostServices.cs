using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IHostServices
{
    List<PropertyDefinition> GetItems();
    int GetIndex(Identifier2 id);
    bool IsAvailable();
    List<ICalbedexUser> GetTypes();
}
