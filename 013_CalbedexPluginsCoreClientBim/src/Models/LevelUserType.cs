/*
 * Storey roles for a level; Invalid is zero and the rest count up from 1.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum LevelUserType
    {        
        Invalid = 0,
        Unknown,
        Normal,
        InsertedStorey,
        TopStorey,
        Mezzanin,
        CrawlSpace,
        Parterre
    }

}
