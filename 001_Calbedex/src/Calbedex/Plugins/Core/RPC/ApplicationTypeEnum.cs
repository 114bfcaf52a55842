/*
 * Application types numbered exactly like ApplicationKind, including the outlying value 666.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum ApplicationTypeEnum
    {
        Unknown = 0,

        CalbedexQA = 1,

        CalbedexBV = 2,

        CyvaNix = 3,

        CalbedexBP = 4,

        CalbedexFreeBIM = 5,

        BraroBex = 666
    }
}
