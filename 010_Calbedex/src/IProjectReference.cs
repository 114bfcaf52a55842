using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IProjectReference
{
    Identifier2 GetProjectId();
}
