using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IAsyncValueProvider<T>
{
    Task<T> ToTask();
}
