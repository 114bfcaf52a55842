using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IAuthContextProvider
{
    IAwaitableValue GetAwaitable();
}
