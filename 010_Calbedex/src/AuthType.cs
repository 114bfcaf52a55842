using System.CodeDom.Compiler;
using System.Runtime.Serialization;

internal enum AuthType
{
    NordeBexAuth = 1,
    ServiceToken = 2,
}
