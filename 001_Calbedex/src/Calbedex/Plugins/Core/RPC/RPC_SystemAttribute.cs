/*
 * Describes a system attribute by target type, layer field id, four name strings and a room
 * attribute kind whose enum has no zero member.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class RPC_SystemAttribute
    {
        public string TargetType;
        public int LayerFieldID;
        public string MatchName;
        public string ColumnName;
        public string Name;
        public RPC_SystemAttributeTypeEnum Type;
        public string MatchedAttributeName;
    }
}
