using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IAwaitableValue
{
    bool IsDone();

    object GetResult();

    void Wait();
}
