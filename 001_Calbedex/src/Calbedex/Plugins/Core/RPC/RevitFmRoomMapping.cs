/*
 * Pairs a match name with a parameter name, both strings.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class RevitFmRoomMapping
    {
        public string CyvaNixMatchName;
        public string RevitParameterName;
    }
}
