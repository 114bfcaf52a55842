using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface INamedValue
{
    string GetValue();
    void SetValue(string value);
}
