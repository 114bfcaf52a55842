/*
 * Describes one system attribute mapping: target type, layer field id, match and column names,
 * display name and room attribute type.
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
