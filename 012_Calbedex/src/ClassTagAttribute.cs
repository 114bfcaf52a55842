using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class ClassTagAttribute : Attribute
{
    private readonly string _value;

    public ClassTagAttribute([MarkerAttribute3] string assemblyName)
    {
        _value = assemblyName;
    }

    [MarkerAttribute3]
    public string Value => _value;
}
