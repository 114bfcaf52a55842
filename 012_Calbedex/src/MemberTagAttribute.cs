using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field,
    AllowMultiple = true)]
public sealed class MemberTagAttribute : Attribute
{
    private readonly string _value;

    public MemberTagAttribute([MarkerAttribute3] string version)
    {
        _value = version;
    }

    [MarkerAttribute3]
    public string Value => _value;
}
