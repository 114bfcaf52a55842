using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IOperationQueue
{
    void Register(string name, Action action);

    void RegisterFallback(string name, Action action);

    void Execute();
}
